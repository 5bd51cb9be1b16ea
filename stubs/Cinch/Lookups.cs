// Stand-in for the Cinch MVVM framework's view and popup lookups: the attributes that name a view
// or popup window, the resolvers that collect them from assemblies, and the workspace contract.
namespace Cinch
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ViewnameToViewLookupKeyMetadataAttribute : Attribute
    {
        public ViewnameToViewLookupKeyMetadataAttribute(string viewName, Type viewLookupKey)
        {
            ViewName = viewName;
            ViewLookupKey = viewLookupKey;
        }

        public string ViewName { get; private set; }

        public Type ViewLookupKey { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class PopupNameToViewLookupKeyMetadataAttribute : Attribute
    {
        public PopupNameToViewLookupKeyMetadataAttribute(string popupName, Type viewLookupKey)
        {
            PopupName = popupName;
            ViewLookupKey = viewLookupKey;
        }

        public string PopupName { get; private set; }

        public Type ViewLookupKey { get; private set; }
    }

    /// <summary>Contextual data handed to a view opened as a workspace.</summary>
    public class WorkspaceData
    {
    }

    public interface IWorkSpaceAware
    {
        WorkspaceData WorkSpaceContextualData { get; set; }
    }

    /// <summary>Views registered by name.</summary>
    public static class ViewResolver
    {
        private static readonly Dictionary<string, Type> views = new Dictionary<string, Type>();

        public static void ResolveViewLookups(IEnumerable<Assembly> assemblies)
        {
            foreach (Assembly assembly in assemblies)
            {
                foreach (Type type in assembly.GetTypes())
                {
                    foreach (ViewnameToViewLookupKeyMetadataAttribute attribute in type.GetCustomAttributes(typeof(ViewnameToViewLookupKeyMetadataAttribute), false))
                    {
                        views[attribute.ViewName] = attribute.ViewLookupKey;
                    }
                }
            }
        }
    }

    /// <summary>Registers the popup windows of assemblies with the UI visualizer.</summary>
    public static class PopupResolver
    {
        public static void ResolvePopupLookups(IEnumerable<Assembly> assemblies, IUIVisualizerService visualizer)
        {
            foreach (Assembly assembly in assemblies)
            {
                foreach (Type type in assembly.GetTypes())
                {
                    foreach (PopupNameToViewLookupKeyMetadataAttribute attribute in type.GetCustomAttributes(typeof(PopupNameToViewLookupKeyMetadataAttribute), false))
                    {
                        visualizer.Register(attribute.PopupName, attribute.ViewLookupKey);
                    }
                }
            }
        }
    }
}
