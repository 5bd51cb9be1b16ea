// Stand-in for the DataDynamics ActiveReports designer's toolbox
// (DataDynamics.ActiveReports.Design.Toolbox.Toolbox): a list of tools by category, as the
// IToolboxService that the client fills.
namespace DataDynamics.ActiveReports.Design.Toolbox
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Linq;
    using System.Windows.Forms;

    public class Toolbox : UserControl, IToolboxService
    {
        private readonly List<KeyValuePair<string, ToolboxItem>> tools = new List<KeyValuePair<string, ToolboxItem>>();
        private readonly ListBox list = new ListBox { Dock = DockStyle.Fill };

        public Toolbox()
        {
            Controls.Add(list);
            SelectedCategory = "ActiveReports 6";
        }

        public string SelectedCategory { get; set; }

        public CategoryNameCollection CategoryNames
        {
            get { return new CategoryNameCollection(tools.Select(x => x.Key).Distinct().ToArray()); }
        }

        public void AddToolboxItem(ToolboxItem toolboxItem, string category)
        {
            tools.Add(new KeyValuePair<string, ToolboxItem>(category, toolboxItem));
            list.Items.Add(category + ": " + toolboxItem.DisplayName);
        }

        public void AddToolboxItem(ToolboxItem toolboxItem)
        {
            AddToolboxItem(toolboxItem, SelectedCategory);
        }

        public void AddLinkedToolboxItem(ToolboxItem toolboxItem, IDesignerHost host)
        {
            AddToolboxItem(toolboxItem);
        }

        public void AddLinkedToolboxItem(ToolboxItem toolboxItem, string category, IDesignerHost host)
        {
            AddToolboxItem(toolboxItem, category);
        }

        public void AddCreator(ToolboxItemCreatorCallback creator, string format)
        {
        }

        public void AddCreator(ToolboxItemCreatorCallback creator, string format, IDesignerHost host)
        {
        }

        public ToolboxItem DeserializeToolboxItem(object serializedObject)
        {
            return serializedObject as ToolboxItem;
        }

        public ToolboxItem DeserializeToolboxItem(object serializedObject, IDesignerHost host)
        {
            return serializedObject as ToolboxItem;
        }

        public ToolboxItem GetSelectedToolboxItem()
        {
            return list.SelectedIndex < 0 ? null : tools[list.SelectedIndex].Value;
        }

        public ToolboxItem GetSelectedToolboxItem(IDesignerHost host)
        {
            return GetSelectedToolboxItem();
        }

        public ToolboxItemCollection GetToolboxItems()
        {
            return new ToolboxItemCollection(tools.Select(x => x.Value).ToArray());
        }

        public ToolboxItemCollection GetToolboxItems(IDesignerHost host)
        {
            return GetToolboxItems();
        }

        public ToolboxItemCollection GetToolboxItems(string category)
        {
            return new ToolboxItemCollection(tools.Where(x => x.Key == category).Select(x => x.Value).ToArray());
        }

        public ToolboxItemCollection GetToolboxItems(string category, IDesignerHost host)
        {
            return GetToolboxItems(category);
        }

        public bool IsSupported(object serializedObject, IDesignerHost host)
        {
            return serializedObject is ToolboxItem;
        }

        public bool IsSupported(object serializedObject, ICollection filterAttributes)
        {
            return serializedObject is ToolboxItem;
        }

        public bool IsToolboxItem(object serializedObject)
        {
            return serializedObject is ToolboxItem;
        }

        public bool IsToolboxItem(object serializedObject, IDesignerHost host)
        {
            return serializedObject is ToolboxItem;
        }

        public void Refresh()
        {
        }

        public void RemoveCreator(string format)
        {
        }

        public void RemoveCreator(string format, IDesignerHost host)
        {
        }

        public void RemoveToolboxItem(ToolboxItem toolboxItem)
        {
            RemoveToolboxItem(toolboxItem, null);
        }

        public void RemoveToolboxItem(ToolboxItem toolboxItem, string category)
        {
            int index = tools.FindIndex(x => x.Value == toolboxItem && (category == null || x.Key == category));
            if (index >= 0)
            {
                tools.RemoveAt(index);
                list.Items.RemoveAt(index);
            }
        }

        public void SelectedToolboxItemUsed()
        {
            list.ClearSelected();
        }

        public object SerializeToolboxItem(ToolboxItem toolboxItem)
        {
            return toolboxItem;
        }

        public bool SetCursor()
        {
            return false;
        }

        public void SetSelectedToolboxItem(ToolboxItem toolboxItem)
        {
            list.SelectedIndex = tools.FindIndex(x => x.Value == toolboxItem);
        }
    }
}
