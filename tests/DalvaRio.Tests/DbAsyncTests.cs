/*
 * Checks that DbAsync, opened on a new database file in a unique temporary folder, saves height
 * rows and reads them back only for their own user. Rows for two users are saved, then user-1's
 * list is read and user-1's row id is looked up under user-2. The folder is deleted in finally,
 * even when an assertion fails.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using DalvaRio.Service.AsyncOff;
using DalvaRio.Service.AsyncOff.Models;
using Xunit;

namespace DalvaRio.Tests
{
    public class DbAsyncTests
    {
        [Fact]
        public async Task SavedHeightIsReadBackForItsUser()
        {
            var folder = Path.Combine(Path.GetTempPath(), "dalvario-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var database = new DbAsync(Path.Combine(folder, "DalvaRio.db3"));
                var registerDate = new DateTime(2024, 1, 31, 14, 15, 3);

                var inserted = await database.SaveHeigthAsync(new HeightTable
                {
                    Value = "1.75",
                    Unit = "m",
                    UserUuid = "user-1",
                    RegisterDate = registerDate
                });
                await database.SaveHeigthAsync(new HeightTable { Value = "1.60", Unit = "m", UserUuid = "user-2" });

                // The save's result must be 1 for the single row inserted.
                Assert.Equal(1, inserted);
                var rows = await database.GetListOfHeightTableByUserUuidAsync("user-1");
                var row = Assert.Single(rows);
                Assert.Equal("1.75", row.Value);
                Assert.Equal("m", row.Unit);
                // The exact date and time, down to the second, must come back unchanged.
                Assert.Equal(registerDate, row.RegisterDate);
                Assert.False(row.IsDeleted);
                // User-1's row id looked up under user-2 must give null, so the lookup matches on
                // both the uuid and the id.
                Assert.Null(await database.GetHeightByUserUuidAndIdAsync("user-2", row.Id));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
