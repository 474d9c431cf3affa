/*
 * Builds two in-memory environments from one template, register them as the source and destination
 * data managers in the process-wide ApplicationContext, and run AmObjectComparer on the package,
 * the layer and the collection, printing each ItemChangeDetails as JSON. BuildEnvironment gives
 * both sides the same ids, and the isSource flag changes only a few values, so objects pair up by
 * id and only those values differ. Registration has to come before the loop, because each comparer
 * is handed only the two environment ids, and the registered container maps those ids to data
 * managers.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using AM.Data.Comparer;
using AM.Data.Manager.Changes.Models;
using AutomationMachine.Data;
using AutomationMachine.Data.BusinessObjects.Dependencies;
using AutomationMachine.Data.Domain.Persistence;

namespace Example
{
    /// <summary>
    /// Builds two environments that differ in a few places, compares a package, a layer and a
    /// collection between them, and prints each result as JSON.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The ids are fixed, so the printed output stays the same from run to run. SourceId and
        /// DestinationId must equal the DataManager Ids given at registration, because GetById
        /// returns null for an id that was not registered.
        /// </summary>
        private static readonly Guid SourceId = new Guid("00000000-0000-0000-0000-000000000001");
        private static readonly Guid DestinationId = new Guid("00000000-0000-0000-0000-000000000002");
        private static readonly Guid PluginId = new Guid("00000000-0000-0000-0000-000000000010");
        private static readonly Guid PackageId = new Guid("00000000-0000-0000-0000-000000000020");
        private static readonly Guid LayerId = new Guid("00000000-0000-0000-0000-000000000030");
        private static readonly Guid CollectionId = new Guid("00000000-0000-0000-0000-000000000040");

        public static void Main()
        {
            // RegisterContext replaces any container registered earlier under
            // IDataManagerContainer. The first DataManager holds the newer, source side.
            ApplicationContext.Current.RegisterContext<IDataManagerContainer>(new DataManagerContainer(
                new DataManager { Id = SourceId, Repository = new Repository(BuildEnvironment(true)) },
                new DataManager { Id = DestinationId, Repository = new Repository(BuildEnvironment(false)) }));

            // With JsonStringEnumConverter, ChangeType, ItemType and ItemGroupType are written as
            // names such as "Modified" rather than as numbers.
            var options = new JsonSerializerOptions { WriteIndented = true, Converters = { new JsonStringEnumConverter() } };
            // Each id is paired with its own item type. Plugin is left out; the tests expect
            // Compare to throw NotSupportedException for it.
            foreach (var (itemId, itemType) in new[] { (PackageId, ItemType.Package), (LayerId, ItemType.Layer), (CollectionId, ItemType.Collection) })
            {
                // The arguments are, in order: item id, item type, source environment id,
                // destination environment id. A new comparer is made for each item.
                var details = new AmObjectComparer(itemId, itemType, SourceId, DestinationId).Compare();
                Console.WriteLine(JsonSerializer.Serialize(details, options));
            }
        }

        /// <summary>
        /// The source side holds the newer values.
        /// </summary>
        private static AutomationMachine.Data.Environment BuildEnvironment(bool isSource)
        {
            // The two sides differ in Version, Description, the private setting's value, the
            // override's value and the action's Enabled flag. The layer and the collection both
            // refer to this same Package object.
            var package = new Package
            {
                Id = PackageId,
                Version = isSource ? 2 : 1,
                Name = "Editor",
                Description = isSource ? "Text editor with spell checking" : "Text editor",
                PrivateVariables = { new Variable { Id = new Guid("00000000-0000-0000-0000-000000000021"), Name = "InstallDir", FriendlyName = "Install folder", Value = isSource ? @"C:\Apps\Editor2" : @"C:\Apps\Editor" } },
                OverriddenVariables = { new OverriddenVariable { Id = new Guid("00000000-0000-0000-0000-000000000022"), ParentId = PluginId, FriendlyName = "Start menu folder", Value = isSource ? "Tools" : "Editors" } },
                ActionSets =
                {
                    new ActionSet
                    {
                        // The set keeps the same id on both sides, and its ParentId is left at
                        // Guid.Empty, so only the Enabled flag of its action differs.
                        Id = new Guid("00000000-0000-0000-0000-000000000023"),
                        PluginId = PluginId,
                        Name = "Create shortcuts",
                        Enabled = true,
                        ActionItems = { new ActionItem { Id = new Guid("00000000-0000-0000-0000-000000000024"), Name = "Desktop shortcut", Enabled = isSource } }
                    }
                }
            };
            // Between the sides, the name differs, and the package's OrderNumber goes from 2 on
            // the source to 1 on the destination.
            var layer = new Layer { Id = LayerId, Version = 1, Name = isSource ? "Office tools" : "Tools", Packages = { new LayerPackage { Package = package, OrderNumber = isSource ? 2 : 1 } } };
            // AutoAddRule is null on the destination. The layer and package entries keep the same
            // order numbers on both sides, but the layer they hold has a different name.
            var collection = new Collection
            {
                Id = CollectionId,
                Version = 1,
                Name = "Workstations",
                AutoAddRule = isSource ? "Department = Sales" : null,
                Layers = { new CollectionLayer { Layer = layer, ProcessOrderNumber = 1 } },
                Packages = { new CollectionPackage { Package = package, OrderNumber = 1 } }
            };
            // EventMap and Variables stay empty, and the collection's EventMapId stays Guid.Empty
            // on both sides.
            return new AutomationMachine.Data.Environment
            {
                Plugins = { new Plugin { Id = PluginId, Name = "Shortcuts" } },
                Packages = { package },
                Layers = { layer },
                Collections = { collection }
            };
        }
    }
}
