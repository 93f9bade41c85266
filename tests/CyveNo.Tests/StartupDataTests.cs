/*
 * Exercises the start-up tables against a database that is set up anew for each test. The
 * constructor, which xUnit runs before every test, points the DataDirectory app-domain setting at
 * a new temporary folder and stores SQLiteHelper's instance in App.db, which the managers and the
 * Names helper then use. The tests cover making tables twice, overdue patrol pruning, a 1000-row
 * cap on background images, per-user TV wall tables, decoder edits, and reading a saved login only
 * with the key that saved it. Parallel runs are off because App.db, LoginUserModel.phone and
 * NetConfig.appsecret are statics shared by all tests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using CyveNo;
using CyveNo.Device;
using DrareTra;
using DrareTra.Helpers;
using DrareTra.Net;
using IModelDataHandle.NetData.Common;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CyveNo.Tests
{
    /// <summary>
    /// The tables App.InitDataBase creates at start-up, each test in a database of its own.
    /// </summary>
    public class StartupDataTests
    {
        public StartupDataTests()
        {
            // The folder name carries a fresh GUID in N form (32 hex digits, no dashes), so no two
            // tests share a directory. DataDirectory is set before App.db is assigned.
            string _dir = Path.Combine(Path.GetTempPath(), "cyveno-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
            AppDomain.CurrentDomain.SetData("DataDirectory", _dir);
            App.db = SQLiteHelper.GetInstance();
        }

        private static List<string> Names(string pSql)
        {
            // Returns the first column of each row as text, so counts, ids and names all compare
            // as strings; for example, count(*) of 1000 comes back as "1000".
            return App.db.GetDataTable(pSql).AsEnumerable().Select(r => r[0].ToString()).ToList();
        }

        [Fact]
        public void StartTables_AreCreatedOnceAndHoldTheirRows()
        {
            // Two passes check that the create and update steps can run against tables that
            // already exist without throwing.
            for (int i = 0; i < 2; i++)
            {
                LoginUserModel.CreateTable();
                PatrolMgr.CreateTable();
                DeviceBackGroundImageMgr.CreateTable();
                DeviceBackGroundImageMgr.UpdateTable();
            }
            Assert.Subset(new HashSet<string>(Names("select name from sqlite_master where type='table'")),
                new HashSet<string> { "UserTable", "PatrolTable", "PatrolDetailTable", "DeviceBackGroundImageTable" });
            Assert.Contains("TotalPatrolTimes", Names("select name from pragma_table_info('PatrolTable')"));

            App.db.Insert("PatrolTable", new Dictionary<string, string> { { "UserID", "7" }, { "StartTime", "2026-12-01 08:00:00" }, { "EndTime", "2026-12-01 09:00:00" }, { "PatrolMode", "2" } });
            DataRow _row = App.db.GetDataTable("select UserID, PatrolMode from PatrolTable").Rows[0];
            // The values went in as strings but come back as 64-bit integers (7L, 2L), so UserID
            // and PatrolMode have integer affinity.
            Assert.Equal(7L, _row[0]);
            Assert.Equal(2L, _row[1]);
        }

        [Fact]
        public void OverduePatrols_AreDeletedWithTheirDevices_RecentOnesStay()
        {
            PatrolMgr.CreateTable();
            // One patrol is 40 days old and one is 1 day old, both in the yyyy-MM-dd HH:mm:ss text
            // form, so only the first is past the month that DeleteOverdueMonthData keeps.
            string _old = DateTime.Now.AddDays(-40).ToString("yyyy-MM-dd HH:mm:ss");
            string _recent = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
            App.db.Insert("PatrolTable", new Dictionary<string, string> { { "StartTime", _old }, { "EndTime", _old } });
            App.db.Insert("PatrolTable", new Dictionary<string, string> { { "StartTime", _recent }, { "EndTime", _recent } });
            // The detail rows refer to patrols 1 and 2, the Ids the two inserts get in an empty
            // table, so removing patrol 1 must also remove device OLD.
            App.db.Insert("PatrolDetailTable", new Dictionary<string, string> { { "PatrolTableID", "1" }, { "DeviceCode", "OLD" } });
            App.db.Insert("PatrolDetailTable", new Dictionary<string, string> { { "PatrolTableID", "2" }, { "DeviceCode", "NEW" } });

            PatrolMgr.DeleteOverdueMonthData();

            Assert.Equal(new[] { "2" }, Names("select Id from PatrolTable"));
            Assert.Equal(new[] { "NEW" }, Names("select DeviceCode from PatrolDetailTable"));
        }

        [Fact]
        public void BackgroundImages_RepeatCountsUp_AndOnlyTheTop1000Stay()
        {
            DeviceBackGroundImageMgr.CreateTable();
            LoginUserModel.phone = "13800000000";
            DeviceBackGroundImageMgr.InsertTable("D1", "a.jpg", 3);
            DeviceBackGroundImageMgr.InsertTable("D1", "a.jpg", 3);
            // Saving the same device and picture twice for one phone raises Frequent to 2 instead
            // of adding a second row.
            Assert.Equal(new[] { "2" }, Names("select Frequent from DeviceBackGroundImageTable where Devicecode='D1'"));

            // A real temporary file is used as RARE's picture so the test can see UpdateTable
            // delete the file of a row it drops.
            string _picture = Path.GetTempFileName();
            // The recursive CTE adds 1000 rows, K1 to K1000, each with Frequent 5. Together with
            // D1 (2) and RARE (0) that makes 1002 rows, and the asserts expect the two lower-count
            // rows to be the ones removed.
            App.db.ExecuteNonQuery("WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i+1 FROM n WHERE i<1000) "
                + "INSERT INTO DeviceBackGroundImageTable (Devicecode,Picture,Frequent,RecentDatetime) SELECT 'K'||i,'x',5,'2026-01-01 00:00:00' FROM n");
            App.db.Insert("DeviceBackGroundImageTable", new Dictionary<string, string> { { "Devicecode", "RARE" }, { "Picture", _picture }, { "Frequent", "0" }, { "RecentDatetime", "2020-01-01 00:00:00" } });

            DeviceBackGroundImageMgr.UpdateTable();

            Assert.Equal(new[] { "1000" }, Names("select count(*) from DeviceBackGroundImageTable"));
            Assert.Empty(Names("select Id from DeviceBackGroundImageTable where Devicecode in ('RARE','D1')"));
            Assert.False(File.Exists(_picture));
        }

        [Fact]
        public void BackgroundImages_PushedOutOfTheTop1000_LoseTheirPictureFiles()
        {
            DeviceBackGroundImageMgr.CreateTable();
            LoginUserModel.phone = "13800000000";
            NetConfig.appsecret = "test-secret";
            string _picture = Path.GetTempFileName();
            // RARE goes in through InsertTable, which stores Picture in the form that the per-user
            // test decrypts with XXTeaHelper. UpdateTable must still find and delete the file once
            // the row falls out of the top 1000.
            DeviceBackGroundImageMgr.InsertTable("RARE", _picture, 3);
            App.db.ExecuteNonQuery("WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i+1 FROM n WHERE i<1000) "
                + "INSERT INTO DeviceBackGroundImageTable (Devicecode,Picture,Frequent,RecentDatetime) SELECT 'K'||i,'x',5,'2026-01-01 00:00:00' FROM n");

            DeviceBackGroundImageMgr.UpdateTable();

            Assert.Empty(Names("select Id from DeviceBackGroundImageTable where Devicecode='RARE'"));
            Assert.False(File.Exists(_picture));
        }

        [Fact]
        public void BackgroundImages_OfOneUser_LeaveTheOtherUsersPictureForTheDevice()
        {
            DeviceBackGroundImageMgr.CreateTable();
            NetConfig.appsecret = "test-secret";
            LoginUserModel.phone = "13800000001";
            // Two phones save pictures for the same device D1, and the second user's repeat raises
            // only that user's own row.
            DeviceBackGroundImageMgr.InsertTable("D1", "a.jpg", 3);
            LoginUserModel.phone = "13800000002";
            DeviceBackGroundImageMgr.InsertTable("D1", "b.jpg", 3);
            DeviceBackGroundImageMgr.InsertTable("D1", "b.jpg", 3);

            // Phones and pictures are stored encrypted. The where clause encrypts the phone with
            // the app secret, and the single matching Picture is decrypted back. Single fails if a
            // user owns more than one row.
            Func<string, string> _pictureOf = phone => XXTeaHelper.Decrypt(Names("select Picture from DeviceBackGroundImageTable where Phone='"
                + XXTeaHelper.Encrypt(phone, NetConfig.appsecret) + "'").Single(), NetConfig.appsecret);
            Assert.Equal("a.jpg", _pictureOf("13800000001"));
            Assert.Equal("b.jpg", _pictureOf("13800000002"));
            Assert.Equal(new[] { "1", "2" }, Names("select Frequent from DeviceBackGroundImageTable order by Id"));
        }

        [Fact]
        public void TvWallTables_CreatedAfterLogin_HoldTheWallsOfTheLoggedInUser()
        {
            LoginUserModel.phone = "13800000001";
            NetConfig.appsecret = "test-secret";
            for (int i = 0; i < 2; i++)
            {
                // Running it twice checks that the wall tables can be made again without failing.
                DecoderOnWallMgr.CreateTable();
            }
            Assert.Subset(new HashSet<string>(Names("select name from sqlite_master where type='table'")),
                new HashSet<string> { "t_decoder", "t_tv", "t_tv_form" });

            // A wall stored without a phone belongs to the user logged in when the table was made,
            // which is how TvWallService.LoadFromDb reads the walls back.
            App.db.ExecuteNonQuery("insert into t_tv (tvId, tvName, formCount, row, column) values ('W1', '默认电视墙', 4, 2, 2)");
            App.db.ExecuteNonQuery("insert into t_tv_form (winNumber, tvId, decoderId, channel, squareCount, row, column) values (1, 'W1', -1, '1', 1, 0, 0)");
            // The phone column holds the encrypted phone, so the query encrypts the current
            // login's phone with the same secret.
            Assert.Equal(new[] { "W1" }, Names("select tvId from t_tv where phone='" + XXTeaHelper.Encrypt(LoginUserModel.phone, NetConfig.appsecret) + "'"));
            Assert.Equal(new[] { "1" }, Names("select winNumber from t_tv_form where tvId='W1'"));
        }

        [Fact]
        public void TvWallTables_OlderWallTableWithoutPhone_GainsItForTheLoggedInUser()
        {
            LoginUserModel.phone = "13800000001";
            NetConfig.appsecret = "test-secret";
            // An older t_tv without a phone column, already holding wall W0, exists before
            // CreateTable runs, so CreateTable has to bring an existing table up to date and tie
            // W0 to the logged-in user.
            App.db.ExecuteNonQuery("CREATE TABLE t_tv (tvId TEXT(64) PRIMARY KEY NOT NULL, tvName TEXT(64), formCount INTEGER, row INTEGER, column INTEGER)");
            App.db.ExecuteNonQuery("insert into t_tv (tvId, tvName, formCount, row, column) values ('W0', '默认电视墙', 4, 2, 2)");

            DecoderOnWallMgr.CreateTable();

            Assert.Equal(new[] { "W0" }, Names("select tvId from t_tv where phone='" + XXTeaHelper.Encrypt(LoginUserModel.phone, NetConfig.appsecret) + "'"));
        }

        [Fact]
        public void TvWallTables_OlderWallTableWithUniquePhone_IsRebuiltSoTheUserCanHoldMoreWalls()
        {
            LoginUserModel.phone = "13800000001";
            NetConfig.appsecret = "test-secret";
            string _phone = XXTeaHelper.Encrypt(LoginUserModel.phone, NetConfig.appsecret);
            // This older layout has a UNIQUE constraint on phone, which allows one wall per user.
            // After CreateTable, a second wall W2 for the same user must go in without a
            // constraint failure.
            App.db.ExecuteNonQuery("CREATE TABLE t_tv (tvId TEXT(64) PRIMARY KEY NOT NULL, tvName TEXT(64), formCount INTEGER, row INTEGER, column INTEGER, "
                + "isUsing INTEGER default 0, phone TEXT(64), CONSTRAINT phone UNIQUE (phone))");
            App.db.ExecuteNonQuery("insert into t_tv (tvId, tvName, formCount, row, column, phone) values ('W1', '默认电视墙', 4, 2, 2, '" + _phone + "')");

            DecoderOnWallMgr.CreateTable();
            App.db.ExecuteNonQuery("insert into t_tv (tvId, tvName, formCount, row, column) values ('W2', '电视墙2', 4, 2, 2)");

            Assert.Equal(new[] { "W1", "W2" }, Names("select tvId from t_tv where phone='" + _phone + "' order by tvId"));
        }

        [Fact]
        public void Decoders_AddedUpdatedAndDeleted_ByTheirIds()
        {
            DecoderOnWallMgr.CreateTable();
            // The test sets no DecoderId; the assert reads _kept.DecoderId after the adds, so it
            // relies on the id the service gives each item.
            DecoderItem _kept = new DecoderItem { DecoderName = "A" }, _gone = new DecoderItem { DecoderName = "B" };
            DecoderService.Instance.AddDecoderItem(_kept);
            DecoderService.Instance.AddDecoderItem(_gone);
            _kept.DecoderName = "A2";
            DecoderService.Instance.UpdateDecoderItem(_kept);
            DecoderService.Instance.DeleteDecoderItems(new List<DecoderItem> { _gone });

            Assert.Equal(new[] { _kept.DecoderId + ":A2" }, Names("select decoderId||':'||decoderName from t_decoder"));
            Assert.Equal(new[] { _kept }, DecoderService.Instance.GetDecoderItemsSync());
        }

        [Fact]
        public void SavedLogin_IsReadBackOnlyOnTheMachineThatSavedIt()
        {
            TalleViaCommon.appMacId = ComputerSignHelper.MacId() ?? "";
            S_Login _login = new S_Login { accessToken = "token-1", mobileName = "用户138", loginMode = 1, saveNameType = "1", loginDateTime = DateTimeHelper.GetTimeStamp() };
            // The login is encrypted with the machine id as the key; decrypting with the same id
            // must restore each field.
            string _saved = XXTeaHelper.Encrypt(JsonHelper.JsonSerializerByObj(_login), TalleViaCommon.appMacId);

            S_Login _read = JsonHelper.JsonDeserializeByObj<S_Login>(XXTeaHelper.Decrypt(_saved, TalleViaCommon.appMacId));
            Assert.Equal(new object[] { "token-1", "用户138", 1, "1" }, new object[] { _read.accessToken, _read.mobileName, _read.loginMode, _read.saveNameType });

            // Decrypting with a different key may give null or unreadable text, and either way the
            // token must not come out.
            string _other = XXTeaHelper.Decrypt(_saved, TalleViaCommon.appMacId + "-other");
            Assert.True(_other == null || !_other.Contains("token-1"));
        }
    }
}
