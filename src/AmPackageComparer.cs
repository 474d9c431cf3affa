/*
 * Builds the detailed differences for one package between a source and a destination environment.
 * GetChangeDetails loads both copies of the package. Only when the item is reported as modified
 * does it append grouped changes for package settings, plugin overrides and action sets. Action
 * sets and their actions are first copied into flat change items ordered by OrderNumber. They are
 * then narrowed with Except so that only differing entries are walked, paired by Id and labelled
 * Added, Modified or Deleted. Variables follow the same pair-by-Id pattern, with package-owned
 * environment variables merged with the package's private variables before comparing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AM.Data.Manager.Changes.Models;

namespace AM.Data.Comparer
{
    /// <summary>
    /// Holds no fields; every comparison works only on the objects it loads or is given within a
    /// single call.
    /// </summary>
    public class AmPackageComparer : AmObjectComparerBase, IAmObjectComparer
    {
        /// <summary>
        /// Both packages are looked up with the same itemId, one per environment, so a package is
        /// matched across environments by its Id. Either lookup may yield null, as the ?. reads
        /// below allow, and the ChangeType that NewItemChangeDetails sets from the two results
        /// decides whether any deeper comparison runs.
        /// </summary>
        public ItemChangeDetails GetChangeDetails(Guid itemId, Guid environmentId, Guid destinationEnvironmentId)
        {
            var sourceEnvironment = AmEnvironmentHelper.GetEnvironment(environmentId);
            var destinationEnvironment = AmEnvironmentHelper.GetEnvironment(destinationEnvironmentId);
            var sourcePackage = AmEnvironmentHelper.GetPackage(sourceEnvironment, itemId);
            var destinationPackage = AmEnvironmentHelper.GetPackage(destinationEnvironment, itemId);

            var changeDetails = NewItemChangeDetails(itemId, ItemType.Package, environmentId, sourcePackage, destinationPackage);

            // Only a modified package gets property, variable, override and action-set detail; an
            // added or deleted package is returned with what NewItemChangeDetails produced. The
            // AddRange order fixes the order of groups in Changes: package settings, then plugin
            // overrides, then one group per plugin's actions.
            if (changeDetails.ChangeType == ChangeType.Modified)
            {
                CompareProperty("Name", sourcePackage?.Name, destinationPackage?.Name, changeDetails);
                CompareProperty("Description", sourcePackage?.Description, destinationPackage?.Description, changeDetails);
                CompareProperty("Comments", sourcePackage?.Comments, destinationPackage?.Comments, changeDetails);

                changeDetails.Changes.AddRange(CompareVariables(sourceEnvironment, destinationEnvironment, sourcePackage, destinationPackage));
                // Overrides are compared from each package's OverriddenVariables, read with ?. so
                // a null package passes null through.
                changeDetails.Changes.AddRange(ComparePluginOverrides(sourceEnvironment, destinationEnvironment, sourcePackage?.OverriddenVariables, destinationPackage?.OverriddenVariables));
                changeDetails.Changes.AddRange(CompareActionSets(sourceEnvironment, destinationEnvironment, sourcePackage, destinationPackage));
            }

            return changeDetails;
        }

        /// <summary>
        /// Produces one group per plugin whose action sets differ, named after the plugin followed
        /// by " actions". Both sides are projected to ActionSetChangeItem together with their
        /// actions. Each side then keeps only the sets for which ActionSetChangeItemComparer finds
        /// no equal on the other side, so unchanged sets never reach the per-set comparison.
        /// </summary>
        private List<MainItemGroupModel> CompareActionSets(
            AutomationMachine.Data.Environment sourceEnvironment,
            AutomationMachine.Data.Environment destinationEnvironment,
            AutomationMachine.Data.Package sourcePackage,
            AutomationMachine.Data.Package destinationPackage)
        {
            var result = new List<MainItemGroupModel>();

            // Ordering by OrderNumber here fixes the walk order later on, because Except and
            // GroupBy keep source order; it therefore also fixes the order of set groups inside
            // each plugin group.
            var sourceActionSets = sourcePackage.ActionSets.OrderBy(a => a.OrderNumber)
                                                           .Select(a => new ActionSetChangeItem
                                                           {
                                                               Id = a.Id,
                                                               ParentId = a.ParentId,
                                                               Name = a.Name,
                                                               Enabled = a.Enabled,
                                                               OrderNumber = a.OrderNumber,
                                                               PluginId = a.PluginId,
                                                               FilterExpression = a.FilterExpression,
                                                               Actions = GetActions(a)
                                                           })
                                                           .ToList();

            var destinationActionSets = destinationPackage.ActionSets.OrderBy(a => a.OrderNumber)
                                                                     .Select(a => new ActionSetChangeItem
                                                                     {
                                                                         Id = a.Id,
                                                                         ParentId = a.ParentId,
                                                                         Name = a.Name,
                                                                         Enabled = a.Enabled,
                                                                         OrderNumber = a.OrderNumber,
                                                                         PluginId = a.PluginId,
                                                                         FilterExpression = a.FilterExpression,
                                                                         Actions = GetActions(a)
                                                                     })
                                                                     .ToList();

            // A set present on both sides but judged unequal by the comparer lands in both
            // difference lists, and GetPluginActionSetChanges later pairs the two copies by Id to
            // report one Modified set.
            var exceptActionSets = sourceActionSets.Except(destinationActionSets, new ActionSetChangeItemComparer())
                                                   .ToList();

            var exceptDestinationActionSets = destinationActionSets.Except(sourceActionSets, new ActionSetChangeItemComparer())
                                                                   .ToList();

            // Because sets are grouped by PluginId, pairing by Id happens only inside one plugin.
            // Suppose set X belongs to plugin A in the source and to plugin B in the destination.
            // It is then reported as Added under A's group and as Deleted under B's group, not as
            // one modified set.
            var sourceActionSetsGrouped = exceptActionSets.GroupBy(a => a.PluginId).Select(g => new { PluginId = g.Key, Items = g.ToList() }).ToList();
            var destinationActionSetsGrouped = exceptDestinationActionSets.GroupBy(a => a.PluginId).Select(g => new { PluginId = g.Key, Items = g.ToList() }).ToList();

            var pluginIds = sourceActionSetsGrouped.Select(i => i.PluginId)
                .Union(destinationActionSetsGrouped.Select(i => i.PluginId))
                .Distinct().ToList();

            // GetPlugin receives both environments. Any Id for which it returns null is dropped,
            // so differences in that plugin's action sets are left out of the result entirely.
            var plugins = pluginIds.Select(id => GetPlugin(sourceEnvironment, destinationEnvironment, id))
                                   .Where(p => p != null)
                                   .ToList();
            
            foreach (var plugin in plugins)
            {
                var pluginActionSetChanges = new MainItemGroupModel
                {
                    Name = plugin.Name + " actions"
                };
                result.Add(pluginActionSetChanges);

                // A plugin may have differing sets on only one side; the missing side falls back
                // to an empty list so the pairing below marks every set as added or deleted.
                var sourcePluginActionSetItems = sourceActionSetsGrouped.FirstOrDefault(g => g.PluginId == plugin.Id)?.Items ?? new List<ActionSetChangeItem>();
                var destinationPluginActionSetItems = destinationActionSetsGrouped.FirstOrDefault(g => g.PluginId == plugin.Id)?.Items ?? new List<ActionSetChangeItem>();

                // The group was already added to result above; its ItemGroups list is filled in
                // place through the same reference.
                pluginActionSetChanges.ItemGroups = new List<ItemGroupModel>();
                GetPluginActionSetChanges(pluginActionSetChanges.ItemGroups, sourcePackage, destinationPackage, sourcePluginActionSetItems, destinationPluginActionSetItems);
            }

            return result;
        }

        /// <summary>
        /// Fills actionSetChanges with one ActionSet group per differing set of a single plugin.
        /// The first pass walks source sets, marking a set Modified when its Id is also among
        /// destination sets and Added otherwise. The second pass adds only destination sets whose
        /// Id is absent from the source, marked Deleted, so a paired set is never reported twice.
        /// </summary>
        private void GetPluginActionSetChanges(
            List<ItemGroupModel> actionSetChanges,
            AutomationMachine.Data.Package sourcePackage,
            AutomationMachine.Data.Package destinationPackage,
            List<ActionSetChangeItem> sourceActionSets,
            List<ActionSetChangeItem> destinationActionSets)
        {
            foreach (var sourceActionSet in sourceActionSets)
            {
                var destinationActionSet = destinationActionSets.FirstOrDefault(ds => ds.Id == sourceActionSet.Id);

                if (destinationActionSet != null)
                {
                    var actionSetModel = new ItemGroupModel
                    {
                        Id = sourceActionSet.Id,
                        Name = sourceActionSet.Name,
                        ItemGroupType = ItemGroupType.ActionSet,
                        ChangeType = ChangeType.Modified
                    };
                    // Each property is passed as a string so bool and int values go through the
                    // same CompareValues call; for example, Enabled true against false is passed
                    // as "True" and "False".
                    CompareValues("Name", sourceActionSet.Name, destinationActionSet.Name, actionSetModel.Values);
                    CompareValues("Enabled", sourceActionSet.Enabled.ToString(), destinationActionSet.Enabled.ToString(), actionSetModel.Values);
                    CompareValues("OrderNumber", sourceActionSet.OrderNumber.ToString(), destinationActionSet.OrderNumber.ToString(), actionSetModel.Values);
                    CompareValues("FilterExpression", sourceActionSet.FilterExpression, destinationActionSet.FilterExpression, actionSetModel.Values);

                    // When the parent changes, the row is labelled with the action set's own name,
                    // and each value is the name of that side's parent, looked up by its ParentId.
                    if (sourceActionSet.ParentId != destinationActionSet.ParentId)
                    {
                        actionSetModel.Values.Add(new ItemChangeValueModel
                        {
                            Name = sourceActionSet.Name,
                            SourceValue = sourcePackage.ActionSets.FirstOrDefault(a => a.Id == sourceActionSet.ParentId)?.Name,
                            DestinationValue = destinationPackage.ActionSets.FirstOrDefault(a => a.Id == destinationActionSet.ParentId)?.Name,
                        });
                    }
                    // The model is stored even when no value rows were added above, since the
                    // difference may lie only in its actions, which HandleActionChanges attaches
                    // as children afterwards.
                    actionSetChanges.Add(actionSetModel);
                    HandleActionChanges(actionSetModel, sourceActionSet, destinationActionSet, actionSetModel.ChangeType);
                }
                else
                {
                    // An added set carries no value rows of its own; only its actions are listed
                    // as children.
                    var actionSetModel = new ItemGroupModel
                    {
                        Id = sourceActionSet.Id,
                        Name = sourceActionSet.Name,
                        ItemGroupType = ItemGroupType.ActionSet,
                        ChangeType = ChangeType.Added
                    };
                    actionSetChanges.Add(actionSetModel);
                    HandleActionChanges(actionSetModel, sourceActionSet, null, actionSetModel.ChangeType);
                }
            }

            foreach (var destinationActionSet in destinationActionSets)
            {
                var sourceActionSet = sourceActionSets.FirstOrDefault(ds => ds.Id == destinationActionSet.Id);

                if (sourceActionSet == null)
                {
                    var actionSetModel = new ItemGroupModel
                    {
                        Id = destinationActionSet.Id,
                        Name = destinationActionSet.Name,
                        ItemGroupType = ItemGroupType.ActionSet,
                        ChangeType = ChangeType.Deleted
                    };

                    actionSetChanges.Add(actionSetModel);

                    HandleActionChanges(actionSetModel, null, destinationActionSet, actionSetModel.ChangeType);
                }
            }
        }

        /// <summary>
        /// Dispatches on the set's change type. Added lists every source action and Deleted lists
        /// every destination action as children with the same change type and an empty Values list.
        /// Modified compares the two action lists, while None and any other value add nothing. Each
        /// branch reads only the side the callers pass as non-null for that type. A null Actions
        /// list on that side adds no children because of ?..
        /// </summary>
        private void HandleActionChanges(
            ItemGroupModel actionSetModel,
            ActionSetChangeItem sourceActionSet,
            ActionSetChangeItem destinationActionSet,
            ChangeType actionSetChangeType)
        {
            switch (actionSetChangeType)
            {
                case ChangeType.None:
                    break;
                case ChangeType.Added:
                    sourceActionSet.Actions?
                        .ForEach(a => actionSetModel
                            .Children
                            .Add(new ItemGroupModel
                            {
                                Id = a.Id,
                                Name = a.Name,
                                ItemGroupType = ItemGroupType.Action,
                                Values = new List<ItemChangeValueModel>(),
                                ChangeType = actionSetChangeType
                            }));
                    break;
                case ChangeType.Deleted:
                    destinationActionSet.Actions?
                        .ForEach(a => actionSetModel
                            .Children
                            .Add(new ItemGroupModel
                            {
                                Id = a.Id,
                                Name = a.Name,
                                ItemGroupType = ItemGroupType.Action,
                                Values = new List<ItemChangeValueModel>(),
                                ChangeType = actionSetChangeType
                            }));
                    break;
                case ChangeType.Modified:
                    HandleModifiedActionChanges(actionSetModel, sourceActionSet, destinationActionSet);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Compares the actions of a set present on both sides. Except here relies on
        /// ActionChangeItem's own equality, so only actions it treats as differing are walked. Each
        /// one is then looked up by Id in the full destination list, not the difference list, to
        /// decide between Modified and Added.
        /// </summary>
        private void HandleModifiedActionChanges(ItemGroupModel actionSetModel, ActionSetChangeItem sourceActionSet, ActionSetChangeItem destinationActionSet)
        {
            var exceptActions = sourceActionSet.Actions.Except(destinationActionSet.Actions).ToList();
            var exceptDestinationActions = destinationActionSet.Actions.Except(sourceActionSet.Actions).ToList();
            
            foreach (var sourceAction in exceptActions)
            {
                var destinationAction = destinationActionSet.Actions.FirstOrDefault(da => da.Id == sourceAction.Id);

                if (destinationAction != null)
                {
                    var actionModel = new ItemGroupModel
                    {
                        Id = sourceAction.Id,
                        Name = sourceAction.Name,
                        ItemGroupType = ItemGroupType.Action,
                        ChangeType = ChangeType.Modified
                    };
                    CompareValues("Name", sourceAction.Name, destinationAction.Name, actionModel.Values);
                    CompareValues("Enabled", sourceAction.Enabled.ToString(), destinationAction.Enabled.ToString(), actionModel.Values);
                    CompareValues("OrderNumber", sourceAction.OrderNumber.ToString(), destinationAction.OrderNumber.ToString(), actionModel.Values);
                    CompareValues("Description", sourceAction.Description, destinationAction.Description, actionModel.Values);
                    // Variable rows go into the same Values list as the action's own property
                    // rows, so a changed variable value appears alongside rows such as Name or
                    // Description.
                    actionModel.Values.AddRange(CompareActionVariables(sourceAction, destinationAction));
                    
                    actionSetModel.Children.Add(actionModel);
                }
                else
                {
                    var actionModel = new ItemGroupModel
                    {
                        Id = sourceAction.Id,
                        Name = sourceAction.Name,
                        ItemGroupType = ItemGroupType.Action,
                        ChangeType = ChangeType.Added
                    };
                    actionSetModel.Children.Add(actionModel);
                }
            }

            // A destination action whose Id also exists in the source was already reported as
            // Modified by the first loop, so only Ids missing from the source produce a Deleted
            // child.
            foreach (var destinationAction in exceptDestinationActions)
            {
                var sourceAction = sourceActionSet.Actions.FirstOrDefault(ds => ds.Id == destinationAction.Id);

                if (sourceAction == null)
                {
                    var actionModel = new ItemGroupModel
                    {
                        Id = destinationAction.Id,
                        Name = destinationAction.Name,
                        ItemGroupType = ItemGroupType.Action,
                        ChangeType = ChangeType.Deleted
                    };

                    actionSetModel.Children.Add(actionModel);
                }
            }

            Console.WriteLine();
        }

        /// <summary>
        /// Returns one row per variable Id that appears in both difference lists, holding its
        /// source and destination values. A variable present on only one side yields no row here.
        /// Example: if source {Id 1, "a"} and destination {Id 1, "b"} are unequal under
        /// VariableItem's equality, each lands in its difference list, and the pair becomes one row
        /// with SourceValue "a" and DestinationValue "b".
        /// </summary>
        private List<ItemChangeValueModel> CompareActionVariables(ActionChangeItem sourceAction, ActionChangeItem destinationAction)
        {
            var result = new List<ItemChangeValueModel>();

            var exceptVariables = sourceAction.Variables.Except(destinationAction.Variables).ToList();
            var exceptDestinationVariables = destinationAction.Variables.Except(sourceAction.Variables).ToList();

            foreach (var sourceVariable in exceptVariables)
            {
                var destinationVariable = exceptDestinationVariables.FirstOrDefault(v => v.Id == sourceVariable.Id);

                if (destinationVariable != null)
                {
                    var valueModel = new ItemChangeValueModel
                    {
                        Id = sourceVariable.Id,
                        Name = sourceVariable.Name,
                        SourceValue = sourceVariable.Value,
                        DestinationValue = destinationVariable.Value
                    };
                    result.Add(valueModel);
                }
            }

            return result;
        }

        /// <summary>
        /// Copies an action set's items into ActionChangeItem ordered by OrderNumber, with ParentId
        /// taken from ActionSetId. Variable values are converted with ?. so a null value stays null
        /// instead of throwing.
        /// </summary>
        private List<ActionChangeItem> GetActions(AutomationMachine.Data.ActionSet a)
        {
            return a.ActionItems.OrderBy(ai => ai.OrderNumber)
                .Select(ai => new ActionChangeItem
                {
                    Id = ai.Id,
                    ParentId = ai.ActionSetId,
                    Enabled = ai.Enabled,
                    Name = ai.Name,
                    OrderNumber = ai.OrderNumber,
                    Description = ai.Description,
                    Variables = ai.Variables.Select(v => new VariableItem
                    {
                        Id = v.Id,
                        Name = v.Name,
                        Value = v.Value?.ToString()
                    }).ToList()
                }).ToList();
        }

        /// <summary>
        /// Gathers each side's package variables from two places: environment variables whose
        /// ParentId equals the package Id, and the package's PrivateVariables. Both pass through
        /// GetPackageVariableItem and are compared as one list, so which of the two places a
        /// variable came from plays no part in the comparison.
        /// </summary>
        private List<MainItemGroupModel> CompareVariables(
            AutomationMachine.Data.Environment sourceEnvironment,
            AutomationMachine.Data.Environment destinationEnvironment,
            AutomationMachine.Data.Package sourcePackage,
            AutomationMachine.Data.Package destinationPackage)
        {
            var result = new List<MainItemGroupModel>();

            var sourceVariables = sourceEnvironment.Variables.Where(v => v.ParentId == sourcePackage.Id)
                .Select(GetPackageVariableItem)
                .Concat(
                sourcePackage.PrivateVariables.Select(GetPackageVariableItem))
                .ToList();

            var destinationVariables = destinationEnvironment.Variables.Where(v => v.ParentId == destinationPackage.Id)
                .Select(GetPackageVariableItem)
                .Concat(
                destinationPackage.PrivateVariables.Select(GetPackageVariableItem))
                .ToList();

            var exceptVariables = sourceVariables.Except(destinationVariables).ToList();
            var exceptDestinationVariables = destinationVariables.Except(sourceVariables).ToList();

            // The result holds at most one "Package settings" group, and it stays empty when both
            // difference lists are empty.
            if (exceptVariables.Any() || exceptDestinationVariables.Any())
            {
                var variableChanges = GetVariableChanges(exceptVariables, exceptDestinationVariables);

                if (variableChanges.Any())
                {
                    var packageSettings = new MainItemGroupModel
                    {
                        Name = "Package settings",
                        ItemGroups = variableChanges
                    };

                    result.Add(packageSettings);
                }
            }

            return result;
        }

        private PackageVariableItem GetPackageVariableItem(AutomationMachine.Data.Variable variable)
        {
            // IsGlobal is set to true for every variable, whichever list it came from. The
            // IsGlobal rows in GetVariableChanges therefore compare "True" with "True" for paired
            // variables and "True" with null for added ones.
            return new PackageVariableItem
            {
                Id = variable.Id,
                Name = variable.Name,
                FriendlyName = variable.FriendlyName,
                Description = variable.Description,
                IsGlobal = true,
                Value = variable.Value.ToString(),
                Filters = GetVariableFilterItems(variable).ToList()
            };
        }

        /// <summary>
        /// Receives only the difference lists from CompareVariables, so pairing by Id happens among
        /// changed variables alone. Every source variable yields a group, marked Modified when its
        /// Id is among the destination entries and Added otherwise.
        /// </summary>
        private List<ItemGroupModel> GetVariableChanges(List<PackageVariableItem> sourceVariables, List<PackageVariableItem> destinationVariables)
        {
            var result = new List<ItemGroupModel>();

            foreach (var sourceVariable in sourceVariables)
            {
                var destinationVariable = destinationVariables.FirstOrDefault(ds => ds.Id == sourceVariable.Id);

                var variableModel = new ItemGroupModel
                {
                    Id = sourceVariable.Id,
                    Name = sourceVariable.FriendlyName,
                    ItemGroupType = ItemGroupType.Variable,
                    ChangeType = destinationVariable == null ? ChangeType.Added : ChangeType.Modified
                };

                // Name, IsGlobal and Value are compared for added variables too, with null
                // standing for the destination side. FriendlyName and Description are compared
                // only for paired variables, and the group itself is labelled with FriendlyName
                // rather than Name.
                CompareValues("Name", sourceVariable.Name, destinationVariable?.Name, variableModel.Values);

                if (destinationVariable != null)
                {
                    CompareValues("FriendlyName", sourceVariable.FriendlyName, destinationVariable.FriendlyName, variableModel.Values);
                    CompareValues("Description", sourceVariable.Description, destinationVariable.Description, variableModel.Values);
                }

                CompareValues("IsGlobal", sourceVariable.IsGlobal.ToString(), destinationVariable != null ? destinationVariable.IsGlobal.ToString() : null, variableModel.Values);
                CompareValues("Value", sourceVariable.Value, destinationVariable?.Value, variableModel.Values);

                // A Filters row is added when paired variables' filters are unequal according to
                // FiltersEquals, or when an added variable has any filter at all. Each filter is
                // rendered as "expression: value", so a filter with expression X and value 1 shows
                // as "X: 1". The destination list is null for an added variable.
                if ((destinationVariable != null && !sourceVariable.FiltersEquals(destinationVariable.Filters)) ||
                    (destinationVariable == null && sourceVariable.Filters.Any()))
                {
                    variableModel.Values.Add(new ItemChangeValueModel
                    {
                        Name = "Filters",
                        IsList = true,
                        isOrdered = true,
                        SourceValue = sourceVariable.Filters.Select(f => $"{f.FilterExpression}: {f.Value}"),
                        DestinationValue = destinationVariable != null
                            ? destinationVariable.Filters.Select(f => $"{f.FilterExpression}: {f.Value}")
                            : null
                    });
                }

                result.Add(variableModel);
            }

            // Destination variables whose Id has no source match become Deleted groups with no
            // value rows; Ids already paired in the first loop are skipped here.
            foreach (var destinationVariable in destinationVariables)
            {
                var sourceVariable = sourceVariables.FirstOrDefault(ds => ds.Id == destinationVariable.Id);

                if (sourceVariable == null)
                {
                    var variableModel = new ItemGroupModel
                    {
                        Id = destinationVariable.Id,
                        Name = destinationVariable.FriendlyName,
                        ItemGroupType = ItemGroupType.Variable,
                        ChangeType = ChangeType.Deleted
                    };

                    result.Add(variableModel);
                }
            }

            return result;
        }
    }
}
