/*
 * Checks LiteDbUtils and the two repositories built on it against real database files. Each
 * LiteDbUtils test opens its own file under the shared fixture's Root folder, so records never
 * carry over between tests. The last test goes through Localmt4Repository and ServiceVerRepository
 * instead; it then expects userlocal.db in the folder that LocalSavePathManager reports.
 */
using System;
using System.IO;
using System.Linq;
using DorviRel.LocalDB;
using DorviRel.LocalDB.Model.LocalMt4;
using DorviRel.LocalDB.Model.ServiceVer;
using LiteDB;
using Xunit;

namespace FxCloudMonitor.Tests
{
    /// <summary>
    /// The local LiteDB store; the default store lies under the run's own local app data folder.
    /// </summary>
    [Collection("cloud")]
    public class LocalStoreTests
    {
        /// <summary>
        /// Passed in by xUnit for the "cloud" collection; the tests here use only its Root folder.
        /// </summary>
        private readonly CloudStub cloud;

        public LocalStoreTests(CloudStub cloud)
        {
            this.cloud = cloud;
        }

        private static LocalMt4Model Terminal(string id, string name)
        {
            // LogPath follows from the id, so id "2" gives "/logs/2"; the tests compare only Id
            // and Mt4Name.
            return new LocalMt4Model { Id = id, Mt4Name = name, LogPath = "/logs/" + id };
        }

        [Fact]
        public void LiteDbUtils_inserts_queries_counts_updates_and_deletes()
        {
            var db = LiteDbUtils.CreateInstance(Path.Combine(cloud.Root, "utils.db"));
            db.Insert(Terminal("1", "One"));
            db.BatchInsert(new[] { Terminal("2", "Two"), Terminal("3", "Three") });

            Assert.Equal(3, db.Count<LocalMt4Model>());
            // Of One, Two and Three, only the last two start with "T", hence 2.
            Assert.Equal(2, db.Count<LocalMt4Model>(m => m.Mt4Name.StartsWith("T")));
            Assert.Equal("Two", db.QueryModel<LocalMt4Model>(m => m.Id == "2").Mt4Name);
            // Builds a LiteDB Query with an EQ condition in its Where list, which tests the
            // IsExists overload that takes a Query rather than a lambda.
            var query = Query.All();
            query.Where.Add(Query.EQ("Mt4Name", "Three"));
            Assert.True(db.IsExists<LocalMt4Model>(query));
            Assert.False(db.IsExists<LocalMt4Model>(m => m.Mt4Name == "Four"));

            // The sorted names that follow show that only record 2 changed, from "Two" to "Deux".
            Assert.True(db.Update("2", Terminal("2", "Deux")));
            Assert.Equal(new[] { "Deux", "One", "Three" }, db.QueryModels<LocalMt4Model>().Select(m => m.Mt4Name).OrderBy(n => n));
            // Delete returns how many records it removed, here 1; after DropTable, Count still
            // answers, with 0.
            Assert.Equal(1, db.Delete<LocalMt4Model>(m => m.Id == "1"));
            Assert.True(db.DropTable<LocalMt4Model>());
            Assert.Equal(0, db.Count<LocalMt4Model>());
        }

        /// <summary>
        /// Types with an int id and a Guid id, so the selector overload of Update is tried on key
        /// types other than LocalMt4Model's string id.
        /// </summary>
        public class Counted { public int Id { get; set; } public string Name { get; set; } }
        public class Keyed { public Guid Id { get; set; } public string Name { get; set; } }

        [Fact]
        public void Update_by_id_selector_writes_the_models_own_record()
        {
            var db = LiteDbUtils.CreateInstance(Path.Combine(cloud.Root, "selector.db"));
            db.BatchInsert(new[] { Terminal("1", "One"), Terminal("2", "Two") });
            Assert.True(db.Update(m => m.Id, Terminal("2", "Deux")));
            Assert.Equal(new[] { "One", "Deux" }, db.QueryModels<LocalMt4Model>().OrderBy(m => m.Id).Select(m => m.Mt4Name));

            db.BatchInsert(new[] { new Counted { Id = 1, Name = "One" }, new Counted { Id = 2, Name = "Two" } });
            Assert.True(db.Update(m => m.Id, new Counted { Id = 2, Name = "Deux" }));
            Assert.Equal(new[] { "One", "Deux" }, db.QueryModels<Counted>().OrderBy(m => m.Id).Select(m => m.Name));

            Guid first = Guid.NewGuid(), second = Guid.NewGuid();
            db.BatchInsert(new[] { new Keyed { Id = first, Name = "One" }, new Keyed { Id = second, Name = "Two" } });
            Assert.True(db.Update(m => m.Id, new Keyed { Id = second, Name = "Deux" }));
            // Both ids are random Guids, so looking each record up by its own id shows that the
            // update changed only the record with the second id.
            Assert.Equal("One", db.QueryModel<Keyed>(m => m.Id == first).Name);
            Assert.Equal("Deux", db.QueryModel<Keyed>(m => m.Id == second).Name);
        }

        [Fact]
        public void Failed_inserts_reach_the_caller()
        {
            var db = LiteDbUtils.CreateInstance(Path.Combine(cloud.Root, "failed.db"));
            db.Insert(Terminal("1", "One"));
            // A second insert with id "1" must throw a LiteException, and so must a batch whose
            // second element repeats that id.
            Assert.ThrowsAny<LiteException>(() => db.Insert(Terminal("1", "Again")));
            Assert.ThrowsAny<LiteException>(() => db.BatchInsert(new[] { Terminal("2", "Two"), Terminal("1", "Again") }));
            // Record 1 keeps its first name after both failures, so neither failing call overwrote
            // it.
            Assert.Equal("One", db.QueryModel<LocalMt4Model>(m => m.Id == "1").Mt4Name);
        }

        [Fact]
        public void Repositories_upsert_find_and_delete_in_the_default_store()
        {
            var terminals = Localmt4Repository.CreateInstance();
            terminals.Insert(Terminal("r1", "Alpha MT4"));
            // Inserting again with id r1 must replace the record, not add one: Single below throws
            // if two records share that id.
            terminals.Insert(Terminal("r1", "Alpha MT4 Live"));
            Assert.Equal("Alpha MT4 Live", terminals.GetLocalModels(null).Single(m => m.Id == "r1").Mt4Name);
            // "MT4 Live" is only a part of "Alpha MT4 Live", so IsExistModel must match on a name
            // containing the given text.
            Assert.True(terminals.IsExistModel("MT4 Live"));
            terminals.Delete("r1");
            Assert.False(terminals.IsExistModel("Alpha"));

            var versions = ServiceVerRepository.CreateInstance();
            versions.UpdateBaseAddr("http://first");
            versions.UpdateBaseAddr("http://second");
            // After two updates, only the later address is kept.
            Assert.Equal("http://second", versions.GetBaseVerAddr());
            Assert.True(File.Exists(Path.Combine(LocalSavePathManager.GetDefaultDirectory(), "userlocal.db")));
        }
    }
}
