using System;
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
        private static readonly Guid SourceId = Guid.NewGuid();
        private static readonly Guid DestinationId = Guid.NewGuid();
        private static readonly Guid PackageId = Guid.NewGuid();

        [Fact]
        public void ItemOnOneSideOnly_IsDeletedOrNew_AndPluginIsNotSupported()
        {
            var environment = new AutomationMachine.Data.Environment { Packages = { new Package { Id = PackageId, Version = 3 } } };

            var deleted = Compare(ItemType.Package, PackageId, environment, new AutomationMachine.Data.Environment());
            var added = Compare(ItemType.Package, PackageId, new AutomationMachine.Data.Environment(), environment);

            Assert.Equal((ChangeType.Deleted, "3", null), (deleted.ChangeType, deleted.Version, deleted.DestinationVersion));
            Assert.Equal((ChangeType.New, null, "3"), (added.ChangeType, added.Version, added.DestinationVersion));
            Assert.All(new[] { deleted, added }, d => Assert.Empty(d.Properties.Cast<object>().Concat(d.Changes).Concat(d.OrderedListChanges)));
            Assert.Throws<NotSupportedException>(() => new AmObjectComparer(PackageId, ItemType.Plugin, SourceId, DestinationId).Compare());
        }

        private static ItemChangeDetails Compare(ItemType itemType, Guid itemId, AutomationMachine.Data.Environment source, AutomationMachine.Data.Environment destination)
        {
            ApplicationContext.Current.RegisterContext<IDataManagerContainer>(new DataManagerContainer(
                new DataManager { Id = SourceId, Repository = new Repository(source) },
                new DataManager { Id = DestinationId, Repository = new Repository(destination) }));
            return new AmObjectComparer(itemId, itemType, SourceId, DestinationId).Compare();
        }
    }
}
