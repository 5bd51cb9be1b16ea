namespace Infusion.ViewModels.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition.Hosting;
    using System.ComponentModel.Composition.Primitives;
    using Cinch;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>
    /// The MEF catalog of the client: its view models, the Cinch UI services, and the business
    /// server found beside the program.
    /// </summary>
    public class InfWPFRuntimeComposer : IComposer
    {
        public ComposablePartCatalog InitializeContainer()
        {
            return new AggregateCatalog(
                new AssemblyCatalog(typeof(InfViewModelBase).Assembly),
                new TypeCatalog(typeof(MessageBoxService), typeof(OpenFileService), typeof(SaveFileService), typeof(UIVisualizerService)),
                new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory, "BusinessServer.dll"));
        }

        public IEnumerable<ExportProvider> GetCustomExportProviders()
        {
            return null;
        }
    }
}
