/*
 * Holds the id and type of one item and the ids of the source and destination environments, all
 * fixed at construction. Compare chooses a comparer from the item type and hands it these ids,
 * returning whatever change details it produces.
 */
using System;
using AM.Data.Manager.Changes.Models;

namespace AM.Data.Comparer
{
    public class AmObjectComparer
    {
        private readonly Guid          _itemId;
        private readonly ItemType      _itemType;
        private readonly Guid          _environmentId;
        private readonly Guid          _destinationEnvironmentId;

        public AmObjectComparer(Guid itemId, ItemType itemType, Guid environmentId, Guid destinationEnvironmentId)
        {
            _itemId                   = itemId;
            _itemType                 = itemType;
            _environmentId            = environmentId;
            _destinationEnvironmentId = destinationEnvironmentId;
        }
        /// <summary>
        /// Compare source and destination environment item
        /// </summary>
        public ItemChangeDetails Compare()
        {
            
            // A new comparer instance is created on every call, and the item type is checked only
            // here, so an unsupported type fails when Compare is called, not in the constructor.
            return GetComparer().GetChangeDetails(_itemId, _environmentId, _destinationEnvironmentId);

     
        }

        private IAmObjectComparer GetComparer()
        {
            // ItemType.Plugin breaks out of the switch and, like any type with no case, reaches
            // the NotSupportedException below; only Package, Layer and Collection return a
            // comparer.
            switch (_itemType)
            {
                case ItemType.Plugin:
                    break;

                case ItemType.Package:
                    return new AmPackageComparer();

                case ItemType.Layer:
                    return new AmLayerComparer();

                case ItemType.Collection:
                    return new AmCollectionComparer();
            }

            throw new NotSupportedException();
        }
    }
}
