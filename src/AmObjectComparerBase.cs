/*
 * Compares a source and a destination version of configuration objects and turns the differences
 * into change models. Object-level change types, scalar property and value differences, ordered
 * lists and plugin variable overrides each have their own helper. Derived comparers call these
 * helpers to build an ItemChangeDetails. A null argument stands for an object that is absent on
 * that side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AM.Data.Manager.Changes.Models;
using AutomationMachine.Data.Types;

namespace AM.Data.Comparer
{
    public class AmObjectComparerBase
    {
        /// <summary>
        /// Checks run in order, so a present source with a present destination always returns
        /// Modified, even when the two are identical; content differences are found by the other
        /// helpers. Both null returns None.
        /// </summary>
        protected ChangeType GetObjectChangeType(IAMObject sourceObject, IAMObject destinationObject)
        {
            if (sourceObject != null && destinationObject == null)
            {
                return ChangeType.Deleted;
            }

            if (sourceObject != null)
            {
                return ChangeType.Modified;
            }

            if (destinationObject != null)
            {
                return ChangeType.New;
            }

            return ChangeType.None;
        }

        protected void CompareProperty(string name, string sourceValue, string destinationValue, ItemChangeDetails changeDetails)
        {
            // The static string.Equals is ordinal and accepts nulls: two nulls are equal, but null
            // and "" differ and are recorded.
            if (!string.Equals(sourceValue, destinationValue))
            {
                ItemChangeValueModel change = new ItemChangeValueModel
                {
                    Name = name,
                    SourceValue = sourceValue,
                    DestinationValue = destinationValue
                };
                changeDetails.Properties.Add(change);
            }
        }

        /// <summary>
        /// Returns null when the lists hold the same items, so callers can treat null as no change.
        /// The destination null check runs first, so two null lists give Deleted.
        /// </summary>
        protected OrderedListChange CompareLists(string name, List<OrderedListChangeItem> sourceList, List<OrderedListChangeItem> destinationList)
        {
            OrderedListChange result = null;
            if (destinationList == null)
            {
                result = new OrderedListChange
                {
                    ChangeType = ChangeType.Deleted
                };
            }
            else if (sourceList == null)
            {
                result = new OrderedListChange
                {
                    ChangeType = ChangeType.New
                };
            }
            else
            {
                // Except keeps only the source items that have no match in the destination under
                // OrderedListItemComparer, and it yields each distinct item once.
                var deleted = sourceList.Except(destinationList, new OrderedListItemComparer()).ToList();

                List<OrderedListChangeItem> added = new List<OrderedListChangeItem>();
                // Added items are only computed when nothing was deleted, because a single
                // deletion already makes the list Modified. The result carries both full lists
                // rather than the difference.
                if (deleted.Count == 0)
                {
                    added = destinationList.Except(sourceList, new OrderedListItemComparer()).ToList();
                }

                if (deleted.Count > 0 || added.Count > 0)
                {
                    result = new OrderedListChange
                    {
                        ChangeType = ChangeType.Modified,
                        SourceItems = sourceList,
                        DestinationItems = destinationList
                    };
                }
            }

            if (result != null)
                result.Name = name;
            return result;
        }

        /// <summary>
        /// The version strings come from whichever sides exist and stay null for an absent side.
        /// Changes starts empty for the caller to fill.
        /// </summary>
        protected ItemChangeDetails NewItemChangeDetails(Guid itemId, ItemType itemType, Guid environmentId, AutomationMachine.Data.IAMVersionObject sourceObject, AutomationMachine.Data.IAMVersionObject destinationObject)
        {
            return new ItemChangeDetails
            {
                Id = itemId,
                Type = itemType,
                EnvironmentId = environmentId,
                ChangeType = GetObjectChangeType(sourceObject, destinationObject),
                Version = sourceObject != null ? sourceObject.Version.ToString() : null,
                DestinationVersion = destinationObject != null ? destinationObject.Version.ToString() : null,
                Changes = new List<MainItemGroupModel>()
            };
        }

        protected List<MainItemGroupModel> ComparePluginOverrides(AutomationMachine.Data.Environment sourceEnvironment, AutomationMachine.Data.Environment destinationEnvironment, List<AutomationMachine.Data.OverriddenVariable> sourceOverriddenVariables, List<AutomationMachine.Data.OverriddenVariable> destinationOverriddenVariables)
        {
            List<MainItemGroupModel> changes = new List<MainItemGroupModel>();
            // Both sides are projected the same way, with filters sorted by priority, so the
            // Except calls below compare like with like.
            var sourceVariables = sourceOverriddenVariables.Select(v => new VariableOverrideItem { Id = v.Id, ParentId = v.ParentId, Name = v.FriendlyName, Value = v.Value.ToString(), Filters = GetVariableFilterItems(v).ToList() }).ToList();
            var destinationVariables = destinationOverriddenVariables.Select(v => new VariableOverrideItem { Id = v.Id, ParentId = v.ParentId, Name = v.FriendlyName, Value = v.Value.ToString(), Filters = GetVariableFilterItems(v).ToList() }).ToList();

            // Except uses the VariableOverrideItem type's own equality. An override whose value or
            // filters differ can therefore show up in both the deleted and the added sets, grouped
            // by ParentId, which is used as the plugin id.
            var deletedVariablesGroups = sourceVariables.Except(destinationVariables).GroupBy(v => v.ParentId)
                .Select(g => new Tuple<Guid, List<VariableOverrideItem>>(g.Key, g.ToList())).ToList();
            var addedVariablesGroups = destinationVariables.Except(sourceVariables).GroupBy(v => v.ParentId)
                .Select(g => new Tuple<Guid, List<VariableOverrideItem>>(g.Key, g.ToList())).ToList();

            // Plugin ids come from either set, and plugins found in neither environment are
            // skipped, so their overrides are not reported.
            var existingPlugins = deletedVariablesGroups.Select(i => i.Item1)
                .Union(addedVariablesGroups.Select(i => i.Item1))
                .Distinct()
                .Select(id => GetPlugin(sourceEnvironment, destinationEnvironment, id))
                .Where(p => p != null)
                .ToList();

            foreach (var plugin in existingPlugins)
            {
                var variablesGroup = new MainItemGroupModel
                {
                    Name = plugin.Name + " settings"
                };
                changes.Add(variablesGroup);
                // A plugin with changes on only one side gets an empty list for the other side.
                variablesGroup.ItemGroups = GetVariableOverrideChanges(
                    deletedVariablesGroups.FirstOrDefault(g => g.Item1 == plugin.Id)?.Item2 ?? new List<VariableOverrideItem>(), 
                    addedVariablesGroups.FirstOrDefault(g => g.Item1 == plugin.Id)?.Item2 ?? new List<VariableOverrideItem>());
            }
            return changes;
        }

        protected IEnumerable<VariableFilterItem> GetVariableFilterItems(AutomationMachine.Data.IVariable variable)
        {
            return variable.VariableFilters.Select(f => new VariableFilterItem
            {
                Id = f.Id,
                FilterExpression = f.FilterExpression,
                Value = f.Value?.ToString(),
                Priority = f.Priority
            }).OrderBy(f => f.Priority);
        }
        /// <summary>
        /// Receives only overrides that differ. Pairing is by Id: a source override with a same-Id
        /// destination override is Modified, and one without a match is Deleted. For example, A
        /// with value "1" in the source set and A with value "2" in the destination set gives one
        /// Modified group with Value "1" to "2", and the second loop adds nothing for A.
        /// </summary>
        private List<ItemGroupModel> GetVariableOverrideChanges(List<VariableOverrideItem> sourceVariables, List<VariableOverrideItem> destinationVariables)
        {
            var changes = new List<ItemGroupModel>();
            foreach (var sourceVariable in sourceVariables)
            {
                var destinationVariable = destinationVariables.FirstOrDefault(ds => ds.Id == sourceVariable.Id);
                var variable = new ItemGroupModel
                {
                    Id = sourceVariable.Id,
                    Name = sourceVariable.Name,
                    ItemGroupType = ItemGroupType.VariableOverride,
                    ChangeType = destinationVariable == null ? ChangeType.Deleted : ChangeType.Modified
                };
                // For a Deleted override the destination value is null, so a Value entry is
                // recorded whenever the source value is non-null.
                CompareValues("Value", sourceVariable.Value, destinationVariable?.Value, variable.Values);
                // && binds tighter than ||: filters are reported when both sides exist and differ,
                // or when the override was deleted and had filters.
                if (destinationVariable != null && !sourceVariable.FiltersEquals(destinationVariable.Filters) || destinationVariable == null && sourceVariable.Filters.Any())
                {
                    variable.Values.Add(new ItemChangeValueModel
                    {
                        Name = "Filters",
                        IsList = true,
                        isOrdered = true,
                        SourceValue = sourceVariable.Filters.Select(f => f.FilterExpression + ": " + f.Value),
                        DestinationValue = destinationVariable?.Filters.Select(f => f.FilterExpression + ": " + f.Value)
                    });
                }
                changes.Add(variable);
            }

            // Destination overrides with no source Id are New and carry no value entries.
            foreach (var destinationVariable in destinationVariables)
            {
                var sourceVariable = sourceVariables.FirstOrDefault(ds => ds.Id == destinationVariable.Id);
                if (sourceVariable == null)
                {
                    var variable = new ItemGroupModel
                    {
                        Id = destinationVariable.Id,
                        Name = destinationVariable.Name,
                        ItemGroupType = ItemGroupType.VariableOverride,
                        ChangeType = ChangeType.New
                    };
                    changes.Add(variable);
                }
            }

            return changes;
        }

        /// <summary>
        /// The source environment is searched first, so when a plugin exists in both, the source
        /// copy supplies the name used in the group title.
        /// </summary>
        protected AutomationMachine.Data.Plugin GetPlugin(AutomationMachine.Data.Environment sourceEnvironment, AutomationMachine.Data.Environment destinationEnvironment, Guid id)
        {
            var plugin = AmEnvironmentHelper.GetPlugin(sourceEnvironment, id);
            if (plugin == null)
            {
                plugin = AmEnvironmentHelper.GetPlugin(destinationEnvironment, id);
            }

            return plugin;
        }

        /// <summary>
        /// Follows the same rule as CompareProperty but appends to a plain value list.
        /// </summary>
        protected void CompareValues(string name, string sourceValue, string destinationValue, List<ItemChangeValueModel> values)
        {
            if (!string.Equals(sourceValue, destinationValue))
            {
                ItemChangeValueModel change = new ItemChangeValueModel
                {
                    Name = name,
                    SourceValue = sourceValue,
                    DestinationValue = destinationValue
                };
                values.Add(change);
            }
        }
    }
}
