using System;
using System.Windows;
using System.Windows.Input;
using System.Reflection;

namespace Infusion.SyneLin.AttachedProperties
{
    /// <summary>
    /// Use SingleEventCommand.RoutedEventName(EventName="Delete" and SingleEventCommand.TheCommandToRun="{Binding Delete}" to link
    /// event in the View to a method in the ViewModel
    /// 
    /// The EventHooker is constructed (when a single event (as specified in xaml with 
    /// SingleEventCommand.RoutedEventName="KeyDown") using the GetMethodInfo(eventInfo)
    /// 
    /// 
    /// </summary>
    public class SCommandArgs
    {
        /// <summary>
        /// e.g. DataGrid
        /// </summary>
        public object Sender { get; set; }
        /// <summary>
        /// i.e. KeyDown, KeyUp ....  must return void
        /// </summary>
        public object EventArgs { get; set; }
        /// <summary>
        /// Direct way here to pass custom parameters we want to pickup in the ViewModel
        /// </summary>
        public object CommandParameter { get; set; }

        //
        // sends back the default command args consisting of the Sender and the EventArgs + a custom property
        //
        public SCommandArgs()
        {
        }
        /// <summary>
        /// Bundles the element that raised the event, its event arguments and the element's
        /// CommandParameter into the single object passed to ICommand.Execute.
        /// </summary>
        public SCommandArgs(object sender, object eventArgs, object commandParameter)
        {
            this.Sender = sender;
            this.EventArgs = eventArgs;
            this.CommandParameter = commandParameter;
        }
    }

    /// <summary>
    /// Attached properties that run a view-model command when a named event fires. TheCommandToRun
    /// and CommandParameter are read only when the event fires, so binding them before or after
    /// RoutedEventName makes no difference.
    /// </summary>
    public static class SingleEventCommand
    {
        #region TheCommandToRun

        /// <summary>
        /// the XAML Attached dependency property which has a PropertyChanged callback delegate
        /// just to make it clear that there is a default method "Execute" called when the command is run
        /// </summary>
        public static readonly DependencyProperty TheCommandToRunProperty =
            DependencyProperty.RegisterAttached(
            "TheCommandToRun",
            typeof(ICommand),
            typeof(SingleEventCommand),
            new FrameworkPropertyMetadata((ICommand)null));

        /// <summary>
        /// retrieve the command by getting it from above TheCommandToRunProperty registration
        /// </summary>
        /// <param name="d">the xaml dependency object</param>
        /// <returns>returns the command to run as specified in the xaml: SingleEventCommand.TheCommandToRun="{Binding TestCommand}"</returns>
        public static ICommand GetTheCommandToRun(DependencyObject d)
        {
            return (ICommand)d.GetValue(TheCommandToRunProperty);
        }
        /// <summary>
        /// used by the XAML markup backend to call when <code>SingleEventCommand.RoutedEventName</code> is specified but not
        /// registered yet via <code>SingleEventCommand.TheCommandToRun</code>
        /// </summary>
        /// <param name="d">the xaml dependency object</param>
        /// <param name="value">the value specified at the moment of this call</param>
        public static void SetTheCommandToRun(DependencyObject d, ICommand value)
        {
            d.SetValue(TheCommandToRunProperty, value);
        }

        #endregion

        #region RoutedEventName

        /// <summary>
        /// the XAML Attached dependency property which has a PropertyChanged callback delegate
        /// </summary>
        public static readonly DependencyProperty RoutedEventNameProperty =
                DependencyProperty.RegisterAttached(
                "RoutedEventName",
                typeof(string),
                typeof(SingleEventCommand),
                    new FrameworkPropertyMetadata(string.Empty, OnRoutedEventNameChanged));

        /// <summary>
        /// retrieve the name of event to hook by getting it from above RoutedEventNameProperty registration
        /// </summary>
        /// <param name="d">the xaml dependency object</param>
        /// <returns>returns the event name to hook as specified in the xaml: SingleEventCommand.RoutedEventName="KeyDown"</returns>
        public static string GetRoutedEventName(DependencyObject d)
        {
            return (string)d.GetValue(RoutedEventNameProperty);
        }
        /// <summary>
        /// used by the XAML markup backend to call when <code>SingleEventCommand.TheCommandToRun</code> is specified.
        /// This will call when both <code>SingleEventCommand.TheCommandToRun</code> and <code>SingleEventCommand.RoutedEventName</code>
        /// are specified in the XAML.
        /// </summary>
        /// <param name="d">the xaml dependency object</param>
        /// <param name="value">the value specified at the moment of this call, which is name of the event to grab</param>
        public static void SetRoutedEventName(DependencyObject d, string value)
        {
            d.SetValue(RoutedEventNameProperty, value);
        }
        /// <summary>
        /// the PropertyChangedCallback used by the XAML Attached DependencyProperty "RoutedEventNameProperty"
        /// Note: that the DependencyObject _has_ to be UIElement based to hook events.
        /// </summary>
        /// <param name="d">the DependencyObject instance which has this Attached Property</param>
        /// <param name="e">Dependency Arguments containing the New (and Old) Value, here you have the event name to hook</param>
        private static void OnRoutedEventNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // we need the name of the event specified in the new value
            var eventName = (string)e.NewValue;
            // The handler hooked for the previous name comes off that event first.
            var hooked = d == null ? null : d.GetValue(HookedHandlerProperty) as Delegate;
            if (hooked != null)
            {
                d.GetType().GetEvent((string)e.OldValue, BindingFlags.Instance | BindingFlags.Public).RemoveEventHandler(d, hooked);
                d.ClearValue(HookedHandlerProperty);
            }
            // An empty name, including the default, hooks nothing.
            if (d == null || string.IsNullOrEmpty(eventName))
            {
                return;
            }
            // Each name change creates a new hooker; the event name is looked up by reflection on
            // the element's runtime type. Its handler is kept, so that a later name change can take
            // it off.
            var eventHooker = new EventHooker { ObjectWithAttachedCommand = d };
            // get a ref to the info about the event
            var eventInfo = d.GetType().GetEvent(eventName, BindingFlags.Instance | BindingFlags.Public);

            // A name that matches no public instance event is ignored without error.
            if (eventInfo != null)
            {
                // hook up a new EventHandler
                // The handler is a fresh delegate bound to this hooker, built for the event's own
                // handler type.
                Delegate handler = eventHooker.GetNewEventHandlerToRunCommand(eventInfo);
                eventInfo.AddEventHandler(d, handler);
                d.SetValue(HookedHandlerProperty, handler);
            }
        }

        /// <summary>
        /// The handler hooked on the element for its RoutedEventName.
        /// </summary>
        private static readonly DependencyProperty HookedHandlerProperty =
            DependencyProperty.RegisterAttached("HookedHandler", typeof(Delegate), typeof(SingleEventCommand));

        #endregion

        #region CommandParameter


        /// <summary>
        /// The command parameter XAML attached property is stored in the hocked up Control
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty =
           DependencyProperty.RegisterAttached("CommandParameter", typeof(object), typeof(SingleEventCommand), new UIPropertyMetadata(null));

        /// <summary>
        /// Gets possible command parameter, which can be anything and is not checked anywhere
        /// </summary>
        /// <param name="obj">hocked-up FrameworkElement containing maybe the XAML-marked up SingeEventCommandParameter</param>
        /// <returns>whatever was in it or null</returns>
        public static object GetCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(CommandParameterProperty);
        }
        /// <summary>
        /// Sets possible command parameter, which can be anything and is not checked anywhere
        /// </summary>
        /// <param name="obj">hocked-up FrameworkElement containing maybe the XAML-marked up SingeEventCommandParameter</param>
        /// <param name="value">anything you want to pass from XAML or maybe procedurally in an overriden OnRun method...</param>
        public static void SetCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(CommandParameterProperty, value);
        }
        #endregion
    }

    /// <summary>
    /// The stuff to hook up an user defined event (without any parameters) to a command
    /// </summary>
    internal sealed class EventHooker
    {
        /// <summary>
        /// the object to look for the Attached Property which holds much informations regarding
        /// which command was specified and where it should be available in the constructed delegate
        /// </summary>
        public DependencyObject ObjectWithAttachedCommand { get; set; }

        /// <param name="eventInfo">e.g. Button.Click</param>
        /// <returns>a new EventHandler that will call our "method_call_from_XAML_Binding" in the ViewModel</returns>
        public Delegate GetNewEventHandlerToRunCommand(EventInfo eventInfo)
        {
            // Builds a delegate of the event's handler type that calls OnEventRaised.
            // CreateDelegate throws ArgumentException if the handler type's signature cannot bind
            // to (object, EventArgs); handlers whose second parameter derives from EventArgs can
            // bind.
            Delegate ret = null;

            if (eventInfo == null)
            {
                throw new ArgumentNullException("eventInfo");
            }

            if (eventInfo.EventHandlerType == null)
            {
                throw new ArgumentException("EventHandlerType is null");
            }

            if (ret == null)
            {
                ret = Delegate.CreateDelegate(
                            eventInfo.EventHandlerType,
                            this,
                            this.GetType().GetMethod("OnEventRaised", BindingFlags.Instance | BindingFlags.NonPublic)
                  );
            }

            return ret;
        }
        
        /// <summary>
        /// e.g. Button_Click
        /// </summary>
        /// <param name="sender">e.g. Button</param>
        /// <param name="e">in the example e is something like RoutedEventArgs or MouseEventArgs or whatever</param>
        void OnEventRaised(Object sender, EventArgs e)
        {

            // The command and parameter are read from the sender at the moment the event fires, so
            // later binding changes take effect. The sender must be a DependencyObject, otherwise
            // this throws.
            var x = (sender as DependencyObject).GetValue(SingleEventCommand.TheCommandToRunProperty);


            var theCommand = (ICommand)x;
            var commandParameterValue = (sender as DependencyObject).GetValue(SingleEventCommand.CommandParameterProperty);
            var commandArgs = new SCommandArgs(sender, e, commandParameterValue);
            // When no command is bound, the event is ignored.
            if (theCommand != null)
            {
                theCommand.Execute(commandArgs);
            }
        }
    }
}
