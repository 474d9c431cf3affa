/*
 * Tests AmObjectComparer end to end. Each test builds a source and a destination Environment, and
 * Compare registers them under SourceId and DestinationId and runs the comparer. Each builder
 * makes both sides from one template, using a flag or arguments to vary selected values, so
 * objects pair up by id. Row renders a value as "Name: source -> destination", which lets the
 * assertions compare short strings; a null side prints as empty text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AM.Data.Manager.Changes.Models;
using AutomationMachine.Data;
using AutomationMachine.Data.BusinessObjects.Dependencies;
using AutomationMachine.Data.Domain.Persistence;
using Xunit;

namespace AM.Data.Comparer.Tests
{
    /// <summary>
    /// Every test registers its environments in the one process-wide ApplicationContext, so all of
    /// them stay in this class, whose tests xunit runs one at a time.
    /// </summary>
    public class AmObjectComparerTests
    {
        /// <summary>
        /// Each id is created once when the class loads and is shared by both environments and by
        /// every test. Only the sameness of the ids matters, not their values.
        /// </summary>
        private static readonly Guid SourceId = Guid.NewGuid();
        private static readonly Guid DestinationId = Guid.NewGuid();
        private static readonly Guid PackageId = Guid.NewGuid();
        private static readonly Guid PluginId = Guid.NewGuid();
        private static readonly Guid LayerId = Guid.NewGuid();
        private static readonly Guid CollectionId = Guid.NewGuid();
        /// <summary>
        /// Each environment holds one private setting, under AddedVariableId on the source and
        /// RemovedVariableId on the destination, so the tests expect the first as Added and the
        /// second as Deleted.
        /// </summary>
        private static readonly Guid AddedVariableId = Guid.NewGuid();
        private static readonly Guid RemovedVariableId = Guid.NewGuid();
        private static readonly Guid AddedSetId = Guid.NewGuid();
        private static readonly Guid DeletedSetId = Guid.NewGuid();
        /// <summary>
        /// The modified action set points at ParentOneId on the source and ParentTwoId on the
        /// destination. The expected row shows the parent sets by name: "Parent one -&gt; Parent
        /// two".
        /// </summary>
        private static readonly Guid ParentOneId = Guid.NewGuid();
        private static readonly Guid ParentTwoId = Guid.NewGuid();
        /// <summary>
        /// The collection points at a different event map on each side, so the expected type row is
        /// "Desktop -&gt; Server".
        /// </summary>
        private static readonly Guid EventMapOneId = Guid.NewGuid();
        private static readonly Guid EventMapTwoId = Guid.NewGuid();
        private static readonly Guid ChangedVariableId = Guid.NewGuid();
        private static readonly Guid OverrideId = Guid.NewGuid();
        private static readonly Guid ModifiedSetId = Guid.NewGuid();
        private static readonly Guid ActionId = Guid.NewGuid();
        private static readonly Guid TargetId = Guid.NewGuid();
        /// <summary>
        /// These packages are shared by both sides of the layer and collection tests, which place
        /// them at different order numbers.
        /// </summary>
        private static readonly Package First = new Package { Id = Guid.NewGuid(), Name = "First" };
        private static readonly Package Second = new Package { Id = Guid.NewGuid(), Name = "Second" };

        [Fact]
        public void ItemOnOneSideOnly_IsDeletedOrNew_AndPluginIsNotSupported()
        {
            // Version 3 is set so the test can check that the version is reported as the string
            // "3".
            var environment = new AutomationMachine.Data.Environment { Packages = { new Package { Id = PackageId, Version = 3 } } };

            var deleted = Compare(ItemType.Package, PackageId, environment, new AutomationMachine.Data.Environment());
            var added = Compare(ItemType.Package, PackageId, new AutomationMachine.Data.Environment(), environment);

            // A package only on the source side is Deleted and carries only Version. The same
            // package only on the destination side is New and carries only DestinationVersion.
            Assert.Equal((ChangeType.Deleted, "3", null), (deleted.ChangeType, deleted.Version, deleted.DestinationVersion));
            Assert.Equal((ChangeType.New, null, "3"), (added.ChangeType, added.Version, added.DestinationVersion));
            // Cast<object> lets the three lists of different element types be joined, so one
            // emptiness check covers them all.
            Assert.All(new[] { deleted, added }, d => Assert.Empty(d.Properties.Cast<object>().Concat(d.Changes).Concat(d.OrderedListChanges)));
            // The comparer is run against the container registered by the previous Compare call.
            Assert.Throws<NotSupportedException>(() => new AmObjectComparer(PackageId, ItemType.Plugin, SourceId, DestinationId).Compare());
        }

        [Fact]
        public void Package_ReportsPropertiesSettingsOverridesAndActionSets()
        {
            var result = Compare(ItemType.Package, PackageId, PackageEnvironment(true), PackageEnvironment(false));

            // The properties come in the order Name, Description, Comments. A null destination
            // Comments renders as nothing after the arrow.
            Assert.Equal(new[] { "Name: Editor 2 -> Editor", "Description: New -> Old", "Comments: Checked -> " }, result.Properties.Select(Row));
            // Private settings come under "Package settings". Overrides and action sets come under
            // the plugin's name, "Shell", with "settings" or "actions" appended.
            Assert.Equal(new[] { "Package settings", "Shell settings", "Shell actions" }, result.Changes.Select(c => c.Name));
            var settings = result.Changes[0].ItemGroups;
            // The changed setting lives in Environment.Variables with ParentId set to the package,
            // not in PrivateVariables, yet it is expected first in "Package settings", ahead of
            // the added and the deleted entries.
            Assert.Equal(new[] { ChangeType.Modified, ChangeType.Added, ChangeType.Deleted }, settings.Select(s => s.ChangeType));
            Assert.Equal(new[] { ChangedVariableId, AddedVariableId, RemovedVariableId }, settings.Select(s => s.Id));
            // Only the filter value differs, so there is one row, "Filters". It is a list of
            // "expression: value" strings, such as "OS: x64".
            var filters = Assert.Single(settings[0].Values);
            Assert.Equal(("Filters", true), (filters.Name, filters.IsList));
            Assert.Equal(new[] { "OS: x64" }, (IEnumerable<string>)filters.SourceValue);
            Assert.Equal(new[] { "OS: x86" }, (IEnumerable<string>)filters.DestinationValue);
            // The override differs only in Value, so that is its only row, even though it has a
            // FriendlyName.
            Assert.Equal(new[] { "Value: Tools -> Editors" }, Assert.Single(result.Changes[1].ItemGroups).Values.Select(Row));

            var actionSets = result.Changes[2].ItemGroups;
            Assert.Equal(new[] { ChangeType.Modified, ChangeType.Added, ChangeType.Deleted }, actionSets.Select(s => s.ChangeType));
            Assert.Equal(new[] { "Shortcuts: Parent one -> Parent two" }, actionSets[0].Values.Select(Row));
            // The modified set has one action, and it is reported as Modified because its Target
            // variable goes from C: to D:.
            var action = Assert.Single(actionSets[0].Children);
            Assert.Equal(ChangeType.Modified, action.ChangeType);
            Assert.Equal(new[] { "Target: C: -> D:" }, action.Values.Select(Row));
            // An added or a deleted set lists its actions with its own change type.
            Assert.Equal(ChangeType.Added, Assert.Single(actionSets[1].Children).ChangeType);
            Assert.Equal(ChangeType.Deleted, Assert.Single(actionSets[2].Children).ChangeType);
        }

        [Fact]
        public void Layer_ReportsNameAndPackagesAddedOrMoved()
        {
            // In the "moved" case, First and Second swap order numbers and the name changes. In
            // the "added" case, the destination appends Second at order 2.
            var moved = Compare(ItemType.Layer, LayerId, LayerEnvironment("Tools", At(First, 1), At(Second, 2)), LayerEnvironment("Office", At(First, 2), At(Second, 1)));
            var added = Compare(ItemType.Layer, LayerId, LayerEnvironment("Tools", At(First, 1)), LayerEnvironment("Tools", At(First, 1), At(Second, 2)));

            Assert.Equal(new[] { "Name: Tools -> Office" }, moved.Properties.Select(Row));
            Assert.Empty(added.Properties);
            foreach (var details in new[] { moved, added })
            {
                var packages = Assert.Single(details.OrderedListChanges);
                // Both cases give a single Modified "Packages" list, because entries match only on
                // id and order number together.
                Assert.Equal(("Packages", ChangeType.Modified), (packages.Name, packages.ChangeType));
            }
            // The destination side holds First at 2 and Second at 1. The expected [Second, First]
            // shows the items listed by order number, not by their position in the layer's list.
            Assert.Equal(new[] { Second.Id, First.Id }, moved.OrderedListChanges[0].DestinationItems.Select(i => i.Id));
        }

        [Fact]
        public void Collection_ReportsPropertiesListsAndOverrides()
        {
            var result = Compare(ItemType.Collection, CollectionId, CollectionEnvironment(true), CollectionEnvironment(false));

            // "Collection type" shows event map names rather than ids. The null destination
            // AutoAddRule renders as empty.
            Assert.Equal(new[] { "Name: Office 2 -> Office", "Description: New -> Old", "Collection type: Desktop -> Server", "Auto-add rule: Sales -> " }, result.Properties.Select(Row));
            // The layer's ProcessOrderNumber (1 vs 2) gives "Package groups", and the package's
            // OrderNumber (1 vs 2) gives "Packages". Both are Modified.
            Assert.Equal(new[] { ("Package groups", ChangeType.Modified), ("Packages", ChangeType.Modified) }, result.OrderedListChanges.Select(c => (c.Name, c.ChangeType)));
            // Only the override forms a change group; the layers and packages are reported as
            // ordered lists instead.
            var overrides = Assert.Single(result.Changes);
            Assert.Equal("Shell settings", overrides.Name);
            Assert.Equal(new[] { "Value: Tools -> Editors" }, Assert.Single(overrides.ItemGroups).Values.Select(Row));
        }

        [Fact]
        public void EqualContent_GivesNoDetails()
        {
            // Both sides come from the same template, yet the item is still Modified, because it
            // exists in both environments.
            var package = Compare(ItemType.Package, PackageId, PackageEnvironment(true), PackageEnvironment(true));
            var layer = Compare(ItemType.Layer, LayerId, LayerEnvironment("Tools", At(First, 1)), LayerEnvironment("Tools", At(First, 1)));

            Assert.Equal(ChangeType.Modified, package.ChangeType);
            Assert.Empty(package.Properties);
            Assert.Empty(package.Changes);
            // Equal lists give no OrderedListChange, and the comparer adds that null as it is.
            Assert.Null(Assert.Single(layer.OrderedListChanges));
        }

        [Fact]
        public void Package_DropsChangesUnderUnknownPlugins_AndReportsASetChangedOnlyInItsActions()
        {
            // The single argument sets the action target, the override value and the unknown
            // plugin's set together, so all three differ between the sides.
            var result = Compare(ItemType.Package, PackageId, PluginRulesEnvironment("C:"), PluginRulesEnvironment("D:"));

            // Only "Shell actions" remains. The override and the set under the plugin that neither
            // environment lists are expected to be dropped.
            var actions = Assert.Single(result.Changes);
            Assert.Equal("Shell actions", actions.Name);
            var actionSet = Assert.Single(actions.ItemGroups);
            Assert.Equal((ModifiedSetId, ChangeType.Modified), (actionSet.Id, actionSet.ChangeType));
            // The set's own members are equal, so it has no values. It still counts as Modified
            // because its action changed.
            Assert.Empty(actionSet.Values);
            Assert.Equal(new[] { "Target: C: -> D:" }, Assert.Single(actionSet.Children).Values.Select(Row));
        }

        /// <summary>
        /// The source side holds the newer values; a private setting and an action set exist on
        /// one side only, and the shared action set has another parent on each side.
        /// </summary>
        private static AutomationMachine.Data.Environment PackageEnvironment(bool isSource)
        {
            // Both parent sets are identical on the two sides. The modified set switches its
            // parent, and the last set exists under one id per side.
            var package = new Package
            {
                Id = PackageId,
                Name = isSource ? "Editor 2" : "Editor",
                Description = isSource ? "New" : "Old",
                Comments = isSource ? "Checked" : null,
                PrivateVariables = { new Variable { Id = isSource ? AddedVariableId : RemovedVariableId, Name = "Private", Value = "x" } },
                OverriddenVariables = { Override(isSource ? "Tools" : "Editors") },
                ActionSets =
                {
                    new ActionSet { Id = ParentOneId, PluginId = PluginId, Name = "Parent one" },
                    new ActionSet { Id = ParentTwoId, PluginId = PluginId, Name = "Parent two" },
                    ShortcutSet(ModifiedSetId, isSource ? ParentOneId : ParentTwoId, PluginId, isSource ? "C:" : "D:"),
                    ShortcutSet(isSource ? AddedSetId : DeletedSetId, Guid.Empty, PluginId, "C:")
                }
            };
            // Same id, name and value on both sides; only the filter's value differs, x64 against
            // x86.
            var variable = new Variable
            {
                Id = ChangedVariableId,
                ParentId = PackageId,
                Name = "Dir",
                Value = "C:",
                VariableFilters = { new VariableFilter { FilterExpression = "OS", Value = isSource ? "x64" : "x86" } }
            };
            return new AutomationMachine.Data.Environment { Plugins = { new Plugin { Id = PluginId, Name = "Shell" } }, Packages = { package }, Variables = { variable } };
        }

        private static AutomationMachine.Data.Environment LayerEnvironment(string name, params LayerPackage[] packages)
        {
            var layer = new Layer { Id = LayerId, Name = name };
            // AddRange keeps the order of the arguments, which need not follow their order
            // numbers.
            layer.Packages.AddRange(packages);
            return new AutomationMachine.Data.Environment { Layers = { layer } };
        }

        private static AutomationMachine.Data.Environment CollectionEnvironment(bool isSource)
        {
            // The nested Layer carries only LayerId. Only the order numbers of the layer and the
            // package entries differ between the sides.
            var collection = new Collection
            {
                Id = CollectionId,
                Name = isSource ? "Office 2" : "Office",
                Description = isSource ? "New" : "Old",
                EventMapId = isSource ? EventMapOneId : EventMapTwoId,
                AutoAddRule = isSource ? "Sales" : null,
                Layers = { new CollectionLayer { Layer = new Layer { Id = LayerId }, ProcessOrderNumber = isSource ? 1 : 2 } },
                Packages = { new CollectionPackage { Package = First, OrderNumber = isSource ? 1 : 2 } },
                OverriddenVariables = { Override(isSource ? "Tools" : "Editors") }
            };
            // Both event maps exist on both sides, so each side's EventMapId resolves to a name.
            return new AutomationMachine.Data.Environment
            {
                Plugins = { new Plugin { Id = PluginId, Name = "Shell" } },
                EventMap = { new EventMap { Id = EventMapOneId, Name = "Desktop" }, new EventMap { Id = EventMapTwoId, Name = "Server" } },
                Collections = { collection }
            };
        }

        /// <summary>
        /// A package whose override and action set under a plugin that neither environment holds
        /// change along with the one action of a known plugin's set.
        /// </summary>
        private static AutomationMachine.Data.Environment PluginRulesEnvironment(string value)
        {
            // This id is not the one in the Plugins list below, so neither environment knows this
            // plugin.
            var unknownPluginId = new Guid("00000000-0000-0000-0000-000000000001");
            // ModifiedSetId sits under the known plugin. The override and the AddedSetId set sit
            // under the unknown one.
            var package = new Package
            {
                Id = PackageId,
                OverriddenVariables = { new OverriddenVariable { Id = OverrideId, ParentId = unknownPluginId, Value = value } },
                ActionSets = { ShortcutSet(ModifiedSetId, Guid.Empty, PluginId, value), ShortcutSet(AddedSetId, Guid.Empty, unknownPluginId, value) }
            };
            return new AutomationMachine.Data.Environment { Plugins = { new Plugin { Id = PluginId, Name = "Shell" } }, Packages = { package } };
        }

        private static OverriddenVariable Override(string value)
        {
            // The same OverrideId and PluginId are used on every side, so the overrides pair up as
            // one entry and only Value varies.
            return new OverriddenVariable { Id = OverrideId, ParentId = PluginId, FriendlyName = "Folder", Value = value };
        }

        /// <summary>
        /// A "Shortcuts" set holding one action, whose "Target" variable has the given value.
        /// </summary>
        private static ActionSet ShortcutSet(Guid id, Guid parentId, Guid pluginId, string target)
        {
            // ActionId and TargetId are the same in every set, so the actions pair up across the
            // sides and only the Target value varies.
            var action = new ActionItem { Id = ActionId, ActionSetId = id, Name = "Desktop shortcut", Variables = { new Variable { Id = TargetId, Name = "Target", Value = target } } };
            return new ActionSet { Id = id, ParentId = parentId, PluginId = pluginId, Name = "Shortcuts", ActionItems = { action } };
        }

        private static LayerPackage At(Package package, int orderNumber)
        {
            return new LayerPackage { Package = package, OrderNumber = orderNumber };
        }

        private static string Row(ItemChangeValueModel value)
        {
            // Null sides interpolate as empty strings. Row is used only on scalar rows, not on
            // list values.
            return $"{value.Name}: {value.SourceValue} -> {value.DestinationValue}";
        }

        private static ItemChangeDetails Compare(ItemType itemType, Guid itemId, AutomationMachine.Data.Environment source, AutomationMachine.Data.Environment destination)
        {
            // RegisterContext replaces the container from any earlier call, so each comparison
            // sees only the pair just built. Because this state is shared, a run in parallel with
            // another registering test could mix up environments.
            ApplicationContext.Current.RegisterContext<IDataManagerContainer>(new DataManagerContainer(
                new DataManager { Id = SourceId, Repository = new Repository(source) },
                new DataManager { Id = DestinationId, Repository = new Repository(destination) }));
            return new AmObjectComparer(itemId, itemType, SourceId, DestinationId).Compare();
        }
    }
}
