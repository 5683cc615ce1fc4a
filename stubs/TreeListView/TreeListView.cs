// Stand-in for an outside TreeListView control (a ListView that shows its items as a tree of
// groups with child rows). Built on the plain ListView in Details view: each group row is
// followed by its child rows, indented one level.
using System.Collections.Generic;

namespace System.Windows.Forms
{
    /// <summary>
    /// Every Add, Clear or Expand rebuilds the whole base ListView row list from the top-level
    /// collection: each top-level item is laid out in the order added, followed by its children
    /// indented one level only if it has been expanded, so at most two levels ever appear and
    /// grandchildren are never shown.
    /// </summary>
    public class TreeListView : ListView
    {
        public TreeListView()
        {
            View = View.Details;
            FullRowSelect = true;
            Items = new TreeListViewItemCollection(this, null);
        }

        public new TreeListViewItemCollection Items { get; private set; }

        public TreeListViewItemCollection.TreeListViewItemCollectionComparer Comparer { get; set; }

        public new TreeListViewItem[] SelectedItems
        {
            get
            {
                TreeListViewItem[] selected = new TreeListViewItem[base.SelectedItems.Count];
                base.SelectedItems.CopyTo(selected, 0);
                return selected;
            }
        }

        public new TreeListViewItem GetItemAt(int x, int y)
        {
            return (TreeListViewItem)base.GetItemAt(x, y);
        }

        internal void Rebuild()
        {
            BeginUpdate();
            base.Items.Clear();
            foreach (TreeListViewItem group in Items.List)
            {
                base.Items.Add(group);
                if (group.IsExpanded)
                {
                    foreach (TreeListViewItem child in group.Items.List)
                    {
                        child.IndentCount = 1;
                        base.Items.Add(child);
                    }
                }
            }
            EndUpdate();
        }
    }

    public class TreeListViewItem : ListViewItem
    {
        public TreeListViewItem()
        {
            Items = new TreeListViewItemCollection(null, this);
        }

        public TreeListViewItemCollection Items { get; private set; }

        public TreeListViewItem Parent { get; internal set; }

        internal bool IsExpanded { get; private set; }

        public void Expand()
        {
            IsExpanded = true;
            Items.Changed();
        }
    }

    public class TreeListViewItemCollection
    {
        private readonly TreeListView view;
        private readonly TreeListViewItem owner;

        internal TreeListViewItemCollection(TreeListView view, TreeListViewItem owner)
        {
            this.view = view;
            this.owner = owner;
            List = new List<TreeListViewItem>();
        }

        internal List<TreeListViewItem> List { get; private set; }

        public void Clear()
        {
            List.Clear();
            Changed();
        }

        public TreeListViewItem Add(string text)
        {
            TreeListViewItem item = new TreeListViewItem();
            item.Text = text;
            return Add(item);
        }

        public TreeListViewItem Add(TreeListViewItem item)
        {
            item.Parent = owner;
            List.Add(item);
            Changed();
            return item;
        }

        internal void Changed()
        {
            TreeListView target = view ?? owner.ListView as TreeListView;
            if (target != null)
            {
                target.Rebuild();
            }
        }

        // Sort settings of the view; the rows keep the order they were added in.
        public class TreeListViewItemCollectionComparer
        {
            public int Column { get; set; }
            public SortOrder SortOrder { get; set; }
        }
    }
}
