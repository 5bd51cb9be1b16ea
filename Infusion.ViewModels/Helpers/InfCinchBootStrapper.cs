namespace Infusion.ViewModels.Helpers
{
    using System.Collections.Generic;
    using System.Reflection;
    using Cinch;
    using MEFedMVVM.ViewModelLocator;

    public static class InfCinchBootStrapper
    {
        /// <summary>
        /// Registers the views and popups that the assemblies mark with their lookup attributes.
        /// Loading the assemblies' types throws when a referenced assembly is missing.
        /// </summary>
        public static void Initialise(IEnumerable<Assembly> assemblies)
        {
            ViewResolver.ResolveViewLookups(assemblies);
            PopupResolver.ResolvePopupLookups(assemblies, ViewModelRepository.Instance.Resolver.Container.GetExportedValue<IUIVisualizerService>());
        }
    }
}
