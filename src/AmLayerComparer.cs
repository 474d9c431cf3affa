using System;
using System.Collections.Generic;
using System.Linq;
using AM.Data.Manager.Changes.Models;
using AutomationMachine.Data.BusinessObjects.Dependencies;
using AutomationMachine.Data.Domain.Persistence;

namespace AM.Data.Comparer
{
    public class AmLayerComparer : AmObjectComparerBase,IAmObjectComparer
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
            var sourceEnvironment      = AmEnvironmentHelper.GetEnvironment(environmentId);
            var destinationEnvironment = AmEnvironmentHelper.GetEnvironment(destinationEnvironmentId);
            var sourceLayer = AmEnvironmentHelper.GetLayer(sourceEnvironment,itemId);
            var destinationLayer = AmEnvironmentHelper.GetLayer(destinationEnvironment, itemId);

            // Only the name and the ordered package list are compared for a layer, and only when
            // the base helper reports Modified.
            ItemChangeDetails item = NewItemChangeDetails(itemId, ItemType.Layer, environmentId, sourceLayer, destinationLayer);

            if (item.ChangeType == ChangeType.Modified)
            {
                CompareProperty("Name", sourceLayer?.Name, destinationLayer?.Name, item);
                // Both lists are sorted by OrderNumber, so a change in order shows up as a
                // difference even when the same packages are present. A missing layer passes null
                // for that side.
                OrderedListChange orderedListChange = CompareLists("Packages",
                                                                            sourceLayer?.Packages.Select(lp => new OrderedListChangeItem() {Id = lp.Package.Id,Name = lp.Package.Name,OrderNumber = lp.OrderNumber}).OrderBy(i => i.OrderNumber).ToList(),
                                                                            destinationLayer?.Packages.Select(lp => new OrderedListChangeItem() {Id = lp.Package.Id,Name = lp.Package.Name,OrderNumber = lp.OrderNumber}).OrderBy(i => i.OrderNumber).ToList());
                item.OrderedListChanges.Add(orderedListChange);
            }

            return item;
        }
    }
}
