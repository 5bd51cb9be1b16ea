// Stand-in for MEFedMVVM's view model locator: a composer supplies the MEF catalog, the
// repository's container is built from it on first use, and the attached ViewModel property
// makes a new instance of the view model exported under a name the element's DataContext.
namespace MEFedMVVM.ViewModelLocator
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Hosting;
    using System.ComponentModel.Composition.Primitives;
    using System.Linq;
    using System.Windows;

    public interface IComposer
    {
        ComposablePartCatalog InitializeContainer();

        IEnumerable<ExportProvider> GetCustomExportProviders();
    }

    /// <summary>Exports a view model under its name.</summary>
    public class ExportViewModelAttribute : ExportAttribute
    {
        public ExportViewModelAttribute(string viewModelName)
            : base(viewModelName, typeof(object))
        {
        }
    }

    public static class ViewModelLocator
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.RegisterAttached("ViewModel", typeof(string), typeof(ViewModelLocator), new PropertyMetadata(null, OnViewModelChanged));

        public static string GetViewModel(DependencyObject obj)
        {
            return (string)obj.GetValue(ViewModelProperty);
        }

        public static void SetViewModel(DependencyObject obj, string value)
        {
            obj.SetValue(ViewModelProperty, value);
        }

        private static void OnViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as FrameworkElement;
            // In design mode this stub returns without setting a DataContext, unlike MEFedMVVM,
            // which also resolves view models at design time.
            if (element == null || e.NewValue == null || DesignerProperties.GetIsInDesignMode(d))
            {
                return;
            }

            element.DataContext = ViewModelRepository.Instance.Resolver.CreateViewModel((string)e.NewValue);
        }

        public static class LocatorBootstrapper
        {
            /// <summary>Sets the composer; the container is built from it when first needed.</summary>
            public static void ApplyComposer(IComposer composer)
            {
                ViewModelRepository.Instance.Resolver.Composer = composer;
            }
        }
    }

    public class ViewModelRepository
    {
        private static readonly ViewModelRepository instance = new ViewModelRepository();

        private ViewModelRepository()
        {
            Resolver = new ViewModelResolver();
        }

        public static ViewModelRepository Instance
        {
            get { return instance; }
        }

        public ViewModelResolver Resolver { get; private set; }
    }

    public class ViewModelResolver
    {
        private IComposer composer;
        private CompositionContainer container;

        internal IComposer Composer
        {
            set
            {
                composer = value;
                container = null;
            }
        }

        public CompositionContainer Container
        {
            get
            {
                if (container == null)
                {
                    IEnumerable<ExportProvider> providers = composer.GetCustomExportProviders() ?? Enumerable.Empty<ExportProvider>();
                    container = new CompositionContainer(composer.InitializeContainer(), providers.ToArray());
                }

                return container;
            }
        }

        /// <summary>A new instance of the view model exported under the name.</summary>
        public object CreateViewModel(string viewModelName)
        {
            var import = new ContractBasedImportDefinition(
                viewModelName,
                AttributedModelServices.GetTypeIdentity(typeof(object)),
                null,
                ImportCardinality.ExactlyOne,
                false,
                false,
                CreationPolicy.NonShared);
            return Container.GetExports(import).Single().Value;
        }
    }
}
