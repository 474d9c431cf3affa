/*
 * Compares one collection, found by the same id in a source and a destination environment, and
 * reports the differences as an ItemChangeDetails. GetChangeDetails loads both environments and
 * looks up the collection in each, so either side is null when the id is absent there. The base
 * helper builds the change header. When that header is Modified, the method adds scalar property
 * differences, the event map difference from CompareEventMap, and ordered comparisons of package
 * groups and packages. Plugin override differences from the overridden variables are appended
 * last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AM.Data.Manager.Changes.Models;
using AutomationMachine.Data.BusinessObjects.Dependencies;
using AutomationMachine.Data.Domain.Persistence;

namespace AM.Data.Comparer
{
    public class AmCollectionComparer : AmObjectComparerBase,IAmObjectComparer
    {
        /// <summary>
        /// Get change detail of the <see cref="itemId"/> between <see cref="environmentId"/> and <see cref="destinationEnvironmentId"/>
        /// </summary>
        /// <param name="itemId">Item id which will be compared</param>
        /// <param name="environmentId">Source environment id</param>
        /// <param name="destinationEnvironmentId">Destination environment id</param>
        /// <returns>Return change details of the given <see cref="itemId"/></returns>
        public ItemChangeDetails GetChangeDetails(Guid itemId, Guid environmentId, Guid destinationEnvironmentId)
        {
            // Both environments are loaded before the lookups because GetCollection searches one
            // environment's Collections with FirstOrDefault and returns null when that environment
            // has no collection with this id, which is why every later access uses the
            // null-conditional operator.
            var sourceEnvironment = AmEnvironmentHelper.GetEnvironment(environmentId);
            var destinationEnvironment = AmEnvironmentHelper.GetEnvironment(destinationEnvironmentId);
            var sourceCollection = AmEnvironmentHelper.GetCollection(sourceEnvironment, itemId);
            var destinationCollection = AmEnvironmentHelper.GetCollection(destinationEnvironment, itemId);

            // Property and list comparison runs only when the base helper reports
            // ChangeType.Modified; for any other change type the item is returned with just the
            // header details.
            ItemChangeDetails item = NewItemChangeDetails(itemId, ItemType.Collection, environmentId, sourceCollection, destinationCollection);

            if (item.ChangeType == ChangeType.Modified)
            {
                CompareProperty("Name", sourceCollection?.Name, destinationCollection?.Name, item);
                CompareProperty("Description", sourceCollection?.Description, destinationCollection?.Description, item);
                // The event map is compared by id rather than by name, and the result is added to
                // Properties under the label "Collection type", between the Description and
                // Auto-add rule checks.
                CompareEventMap(sourceEnvironment,destinationEnvironment,sourceCollection,destinationCollection,item);
                CompareProperty("Auto-add rule", sourceCollection?.AutoAddRule, destinationCollection?.AutoAddRule, item);

                // Each layer link becomes an item holding the layer's id and name and the link's
                // ProcessOrderNumber, and the list is sorted ascending before comparison, so links
                // numbered 3 and 1 are passed as 1 then 3; a missing collection passes null
                // instead of a list.
                item.OrderedListChanges.Add(
                                 CompareLists("Package groups",
                                              sourceCollection?.Layers.Select(collectionLayer => new OrderedListChangeItem()
                                              {
                                                  Id          = collectionLayer.Layer.Id,
                                                  Name        = collectionLayer.Layer.Name,
                                                  OrderNumber = collectionLayer.ProcessOrderNumber
                                              }).OrderBy(i => i.OrderNumber).ToList(),
                                              destinationCollection?.Layers.Select(collectionLayer => new OrderedListChangeItem()
                                              {
                                                  Id          = collectionLayer.Layer.Id,
                                                  Name        = collectionLayer.Layer.Name,
                                                  OrderNumber = collectionLayer.ProcessOrderNumber
                                              }).OrderBy(i => i.OrderNumber).ToList())
                                 );
                // Packages use the OrderNumber stored on the collection-package link, not anything
                // on the package itself, so the same package can be reported as reordered across
                // environments.
                item.OrderedListChanges.Add(
                                            CompareLists("Packages",
                                                               sourceCollection?.Packages.Select(collectionPackage => new OrderedListChangeItem()
                                                               {
                                                                   Id          = collectionPackage.Package.Id,
                                                                   Name        = collectionPackage.Package.Name,
                                                                   OrderNumber = collectionPackage.OrderNumber
                                                               }).OrderBy(i => i.OrderNumber).ToList(),
                                                               destinationCollection?.Packages.Select(collectionPackage => new OrderedListChangeItem()
                                                               {
                                                                   Id          = collectionPackage.Package.Id,
                                                                   Name        = collectionPackage.Package.Name,
                                                                   OrderNumber = collectionPackage.OrderNumber
                                                               }).OrderBy(i => i.OrderNumber).ToList()));
                // Override differences go into the flat Changes list rather than Properties, and
                // null is passed for the side whose collection is missing.
                item.Changes.AddRange(ComparePluginOverrides(sourceEnvironment, destinationEnvironment, sourceCollection?.OverriddenVariables, destinationCollection?.OverriddenVariables));
            }

            return item;
        }

        private void CompareEventMap(AutomationMachine.Data.Environment sourceEnvironment,
                                     AutomationMachine.Data.Environment destinationEnvironment,
                                     AutomationMachine.Data.Collection  sourceCollection,
                                     AutomationMachine.Data.Collection  destinationCollection,
                                     ItemChangeDetails          changeDetails)
        {
            // The lifted comparison treats two null ids as equal, so nothing is added when both
            // sides lack an event map or both collections are null.
            if (sourceCollection?.EventMapId != destinationCollection?.EventMapId)
            {
                // Each id is resolved only in its own environment's EventMap; if no map matches,
                // FirstOrDefault gives null and the reported name for that side is null.
                var sourceEventMap = sourceEnvironment.EventMap.FirstOrDefault(e => e.Id == sourceCollection?.EventMapId);
                var destinationEventMap = destinationEnvironment.EventMap.FirstOrDefault(e => e.Id == destinationCollection?.EventMapId);

                ItemChangeValueModel itemChangeValueModel = new ItemChangeValueModel()
                {
                    Name = "Collection type",
                    SourceValue = sourceEventMap?.Name,
                    DestinationValue = destinationEventMap?.Name
                };
                changeDetails.Properties.Add(itemChangeValueModel);
            }
        }
    }
}
