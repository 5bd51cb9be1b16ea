using System.Windows;
namespace Infusion.SyneLin
{
    /// <summary>
    /// Bind to data that can't be bound to - make a resource with this class:
    ///     <BindingProxy x:Key="bindProxy" Data="{Binding Data, RelativeSource={RelativeSource AncestorType=UserControl}}" />
    /// Now access this anywhere in with ability to bind:
    /// 
    /// 
    ///     <!-- as escape hatch we can use the below proxy class to bind the current Window-->
    ///     <!--such breaches are needed HERE as we cant bind to grid /grid element so must work out where iam in the VM on each set-->
    ///                        
    ///            <Grid DataContext="{Binding Data, Source={StaticResource bindProxy}}"
    ///                  HorizontalAlignment="{Binding Path=MouseMovePosition.X}"
    ///                  VerticalAlignment="{Binding Path=MouseMovePosition.Y}"
    ///        </Grid>
    ///            <md:BlendMergedDictionary >
    ///                <ResourceDictionary.MergedDictionaries>
    ///                    <ResourceDictionary Source="/MyBaseMVC;component/Core/Views/SingleWindows/themes/RedMattBG.xaml"/>
    ///                </ResourceDictionary.MergedDictionaries>
    ///            </md:BlendMergedDictionary>

    ///  
    /// </summary>
    public class BindingProxy : Freezable
    {
        /// <summary>
        /// Freezable requires this factory for cloning.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        /// <summary>
        /// As a Freezable in resources, the proxy picks up the inheritance context and DataContext
        /// of its owner, so elements outside the visual tree can bind to Data through it.
        /// </summary>
        public object Data
        {
            get { return (object)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Data.  
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));
    }
}
