/*
 * Checks Item, a check-box tree node built from a CompareBilling record or from a bare label. The
 * tests cover how a node takes its name, check and enabled state from the record, and how
 * Initialize derives each parent's check bottom-up as true, false or null. They also check that
 * Accepted and Differences count only leaves, and that a tick spreads to ancestors and
 * descendants, raising Accepted on ancestors and setting IsDirty only on acceptable nodes.
 */
using Xunit;

namespace XamDataTreeEx.Tests
{
    public class ItemTests
    {
        private static Item Node(string key, bool accepted, bool acceptable = true, bool isChange = true, string subData = "")
        {
            // Only key, subData, acceptable, isChange and accepted vary between tests; the other
            // record arguments stay fixed.
            return new Item(new CompareBilling(key, subData, acceptable, true, isChange, 0, accepted, "dd", key, "Comparison"));
        }

        /// <summary>
        /// Returns the parent so that trees can be nested in one expression.
        /// </summary>
        private static Item With(Item parent, params Item[] children)
        {
            foreach (var child in children)
            {
                parent.Children.Add(child);
            }
            return parent;
        }

        [Fact]
        public void NodeFromRecordTakesNameCheckAndEnabled()
        {
            var named = Node("xxx", true, acceptable: false, subData: "yy");
            var plain = Node("aaa", false);

            // A non-empty subData is added in brackets after the key, so "xxx" with "yy" gives
            // "xxx [yy]"; the default empty subData leaves the key alone.
            Assert.Equal("xxx [yy]", named.Name);
            Assert.Equal("aaa", plain.Name);
            Assert.True(named.IsChecked);
            Assert.False(plain.IsChecked);
            Assert.False(named.IsEnabled);
            Assert.True(plain.IsEnabled);
        }

        [Fact]
        public void InitializeDerivesParentsBottomUp()
        {
            var same = With(Node("S", false), Node("S.1", true), Node("S.2", true));
            var mixed = With(Node("M", true), Node("M.1", true), Node("M.2", false));
            var root = With(new Item("All Billing Types", false, false), With(Node("T", false), same));
            var mixedRoot = With(new Item("All Billing Types", false, false), mixed, Node("L", true));

            root.Initialize();
            mixedRoot.Initialize();

            // S's own record is unticked, but its two ticked children make it true, and that
            // carries through T to the root.
            Assert.True(same.IsChecked);
            Assert.True(root.IsChecked);
            // One ticked and one unticked child give null even though M's own record is ticked,
            // and the null reaches the root.
            Assert.Null(mixed.IsChecked);
            Assert.Null(mixedRoot.IsChecked);
        }

        [Fact]
        public void CountsIgnoreInteriorNodes()
        {
            var inner = With(Node("P.2", true), Node("P.2.1", true));
            var parent = With(Node("P", true), Node("P.1", true), Node("P.3", false), Node("P.4", true, isChange: false), inner);
            var root = With(new Item("All Billing Types", false, false), parent, Node("L", true, isChange: false));
            root.Initialize();

            // The leaves ticked are P.1, P.4, P.2.1 and L, which gives 4. P and P.2 are left out
            // even though they are ticked. The leaves that are changes are P.1, P.3 and P.2.1,
            // which gives 3.
            Assert.Equal(4, root.Accepted);
            Assert.Equal(3, root.Differences);
            Assert.Equal(3, parent.Accepted);
        }

        [Fact]
        public void TickBubblesAcceptedAndMarksOnlyAcceptableDirty()
        {
            var acceptable = Node("D.1", false);
            var other = Node("D.2", false, acceptable: false);
            var parent = With(Node("D", false, acceptable: false), acceptable, other);
            var root = With(new Item("All Billing Types", false, false), parent);
            root.Initialize();
            // Initialize alone does not make a node dirty.
            Assert.False(acceptable.IsDirty);
            int parentRaised = 0, rootRaised = 0;
            parent.PropertyChanged += (s, e) => { if (e.PropertyName == "Accepted") parentRaised++; };
            root.PropertyChanged += (s, e) => { if (e.PropertyName == "Accepted") rootRaised++; };

            acceptable.IsChecked = true;
            Assert.Null(parent.IsChecked);
            Assert.Null(root.IsChecked);
            other.IsChecked = true;
            Assert.True(root.IsChecked);

            // Each of the two ticks raises Accepted once on every ancestor.
            Assert.Equal(2, parentRaised);
            Assert.Equal(2, rootRaised);
            Assert.True(acceptable.IsDirty);
            // Ticking a node whose record is not acceptable still spreads upward, but does not
            // mark that node dirty.
            Assert.False(other.IsDirty);
            Assert.Equal(2, root.Accepted);
        }

        [Fact]
        public void ParentTickReachesChildrenAndMarksThemDirty()
        {
            var leaf = Node("D.1.1", false);
            var parent = With(Node("D", false, acceptable: false), With(Node("D.1", false), leaf));
            var root = With(new Item("All Billing Types", false, false), parent);
            root.Initialize();

            // The tick passes down through D.1 to its leaf and marks it dirty. The root, whose
            // only child is D, becomes true.
            parent.IsChecked = true;

            Assert.True(leaf.IsChecked);
            Assert.True(leaf.IsDirty);
            Assert.True(root.IsChecked);
        }
    }
}
