namespace Infusion.ViewModels.FixedAssetModule
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Cinch;
    using Infusion.DataObjects;

    /// <summary>
    /// A tree kept in order by Sequence (asset types, locations) that the user rearranges by drag
    /// and drop in its view. The view gives the moved item its new ParentID and Sequence and
    /// announces it (Reorder): the item moves in the bound tree at once, because the view reads the
    /// tree's rows back straight after, and its new parent is saved, because a parent that was a
    /// leaf is not expanded and so leaves the item out of those rows. The view then numbers every
    /// row it shows in that order and sends the list (Resequence), which is saved before the tree
    /// is reloaded.
    /// </summary>
    public abstract class AssetTreeViewModel<T> : InfViewModelBase
        where T : class, IDOSequence
    {
        private readonly string expandMessage;
        private ObservableCollection<T> topLevel;

        protected AssetTreeViewModel(string expandMessage)
        {
            this.expandMessage = expandMessage;
        }

        /// <summary>The top-level items; each holds its own children.</summary>
        public ObservableCollection<T> TopLevel
        {
            get { return topLevel; }
            private set
            {
                topLevel = value;
                NotifyPropertyChanged("TopLevel");
            }
        }

        protected abstract List<T> LoadRows();

        protected abstract void SaveOrder(List<T> rows);

        protected abstract int IdOf(T item);

        protected abstract int ParentIdOf(T item);

        protected abstract T ParentOf(T item);

        protected abstract void SetParent(T item, T parent);

        protected abstract IList<T> ChildrenOf(T item);

        /// <summary>Builds the tree from the server's rows, then asks the view to expand it.</summary>
        protected void Load()
        {
            List<T> rows = LoadRows();
            var top = new ObservableCollection<T>();
            foreach (T row in rows.OrderBy(x => x.Sequence))
            {
                T parent = rows.FirstOrDefault(x => IdOf(x) == ParentIdOf(row));
                SetParent(row, parent);
                (parent == null ? top : ChildrenOf(parent)).Add(row);
            }

            TopLevel = top;
            Mediator.Instance.NotifyColleagues<bool>(expandMessage, true);
        }

        /// <summary>
        /// Moves the item under the parent its ParentID names, among its new siblings by Sequence
        /// (after those of an equal one), and saves its new parent.
        /// </summary>
        protected void Reorder(IDOSequence moved)
        {
            // Every open tree of this kind hears the message; only the one holding the item acts.
            T item = (T)moved;
            if (Find(TopLevel, IdOf(item)) != item)
            {
                return;
            }

            T oldParent = ParentOf(item);
            T newParent = Find(TopLevel, ParentIdOf(item));
            Siblings(oldParent).Remove(item);
            IList<T> siblings = Siblings(newParent);
            int index = 0;
            while (index < siblings.Count && siblings[index].Sequence <= item.Sequence)
            {
                index++;
            }

            siblings.Insert(index, item);
            SetParent(item, newParent);
            SaveOrder(new List<T> { item });
        }

        /// <summary>Saves the order of the rows (this tree's, renumbered by the view) and reloads.</summary>
        protected void Resequence(List<T> rows)
        {
            if (Find(TopLevel, IdOf(rows[0])) != rows[0])
            {
                return;
            }

            SaveOrder(rows);
            Load();
        }

        private T Find(IEnumerable<T> items, int id)
        {
            foreach (T item in items)
            {
                T found = IdOf(item) == id ? item : Find(ChildrenOf(item), id);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        private IList<T> Siblings(T parent)
        {
            return parent == null ? TopLevel : ChildrenOf(parent);
        }
    }
}
