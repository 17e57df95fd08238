/*
 * Tests that call the library's static helpers directly, outside any web request, with each Fact
 * checking one group of helpers against fixed inputs and exact expected outputs. Item, SubItem,
 * Tagged and Label are plain data classes that the helpers read and fill through their properties.
 * Label has only Name in common with Item. Tagged has a nullable Id, an enum and a getter-only
 * Name. SubItem differs from Item only in its runtime type. The XML and site map tests write to a
 * temporary file with a new Guid name and delete it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using Elsalin.Utils;
using Elsalin.Utils.Caching;
using Elsalin.Utils.IPHelper;
using Elsalin.Utils.Security;
using Elsalin.Utils.SiteMap;
using Xunit;

namespace Tests.Utils
{
    /// <summary>
    /// Source type for the copy and XML tests, and the cached type in the CacheWrapper test, which
    /// keys it by Id and versions it by Version.
    /// </summary>
    public class Item
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public ulong Version { get; set; }
    }

    /// <summary>
    /// Has the same properties as Item but a different runtime type, so the cache test can expect
    /// an ApplicationException when one is added through Item's wrapper.
    /// </summary>
    public class SubItem : Item
    {
    }

    /// <summary>
    /// A target with awkward properties: a nullable Id that must accept Item's int Id, an enum that
    /// must survive the XML round trip, and a Name that nothing can set.
    /// </summary>
    public class Tagged
    {
        public int? Id { get; set; }
        public DayOfWeek Day { get; set; }
        public string Name { get { return "fixed"; } }
    }

    /// <summary>
    /// Shares Name with Item and adds Note, which Item lacks, so the copy test shows that only
    /// same-named properties move.
    /// </summary>
    public class Label
    {
        public string Name { get; set; }
        public string Note { get; set; }
    }

    public class UtilsTests
    {
        [Fact]
        public void ConvertHelper_ConvertsAndRoundTripsUnixTime()
        {
            // Non-numeric text and DBNull both come back as 0 instead of throwing.
            Assert.Equal(12, ConvertHelper.GetInteger("12"));
            Assert.Equal(0, ConvertHelper.GetInteger("x"));
            Assert.Equal(0, ConvertHelper.GetInteger(DBNull.Value));
            Assert.Equal(51200L, ConvertHelper.GetLong("51200"));
            Assert.Equal("", ConvertHelper.GetString(null));
            DateTime time = new DateTime(2020, 5, 6, 7, 8, 9);
            // The time has whole seconds only, and the trip through Unix time and its text form
            // must give back an equal DateTime.
            Assert.Equal(time, ConvertHelper.GetUnixTimeToTime(ConvertHelper.GetTimeToUnix(time).ToString()));
        }

        [Fact]
        public void EncodingTransfer_ConvertsTextAndPadsBase64()
        {
            // Text converted from UTF-8 to UTF-16 must read the same, Chinese characters included.
            Assert.Equal("中文abc", EncodingTransfer.TransferEncoding("中文abc", Encoding.UTF8, Encoding.Unicode));
            // Three characters is not a multiple of four, so the helper has to pad the string
            // before decoding; padded, it decodes to the two bytes of "ab".
            Assert.Equal("ab", Encoding.ASCII.GetString(EncodingTransfer.FromBase64String("YWI")));
            // Five characters leave one over a full group of four, which no padding can complete,
            // so a FormatException is expected.
            Assert.Throws<FormatException>(() => EncodingTransfer.FromBase64String("YWJjZ"));
        }

        [Fact]
        public void EntityHelper_CopiesSameNamedPropertiesAndRoundTripsDataTable()
        {
            Label target = new Label();
            // Only Name is common to Item and Label, so Name arrives and Note stays unset.
            EntityHelper.ChangeEntityToOtherEntity(ref target, new Item { Id = 3, Name = "a" });
            Assert.Equal("a", target.Name);
            Tagged tagged = new Tagged();
            // Item's int Id must land in Tagged's int? Id, and the getter-only Name must not make
            // the call fail.
            EntityHelper.ChangeEntityToOtherEntity(ref tagged, new Item { Id = 3, Name = "a" });
            Assert.Equal(3, tagged.Id);

            DataTable dt = EntityHelper.ListToDataTable(new List<Label> { new Label { Name = "n", Note = "x" } });
            IList<Label> back = EntityHelper<Label>.DataTableToList(dt);
            Assert.Equal("x", back[0].Note);
            // An empty list throws; Assert.Throws matches the exact type Exception, not a
            // subclass.
            Assert.Throws<Exception>(() => EntityHelper.ListToDataTable(new List<Label>()));
        }

        [Fact]
        public void JsonHelper_WritesPropertiesAsStrings()
        {
            // The double quote inside the name is written as two single quotes rather than escaped
            // with a backslash.
            string json = JsonHelper.ListToJson(new List<Label> { new Label { Name = "a\"b", Note = "c" } });
            Assert.Equal("[{\"Name\":\"a''b\",\"Note\":\"c\"}]", json);
            // An empty list gives an empty string, not an empty JSON array.
            Assert.Equal("", JsonHelper.ListToJson(new List<Label>()));
        }

        [Fact]
        public void XmlHelper_RoundTripsListThroughFile()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            List<Item> items = new List<Item> { new Item { Id = 1, Name = "a<b" }, new Item { Id = 2, Name = "c" } };
            // The less-than sign in a name checks that text is escaped on write and restored on
            // read.
            Assert.True(XmlHelper.SaveListToXml(items, "Items", "Item", path));
            List<Item> back = XmlHelper.XmlToObjList<Item>(File.ReadAllText(path), "Items", "Item");
            // Deleted before the asserts, so a failing assert leaves no file behind.
            File.Delete(path);
            Assert.Equal(2, back.Count);
            Assert.Equal("a<b", back[0].Name);
            Assert.Equal(2, back[1].Id);

            // A round trip with no file: the second Tagged has a null Id and must come back with
            // Id still null, not zero.
            List<Tagged> tagged = XmlHelper.XmlToObjList<Tagged>(XmlHelper.ObjListToXml(new List<Tagged> { new Tagged { Id = 4, Day = DayOfWeek.Monday }, new Tagged() }, "Items", "Item"), "Items", "Item");
            Assert.Equal(4, tagged[0].Id);
            Assert.Equal(DayOfWeek.Monday, tagged[0].Day);
            Assert.Null(tagged[1].Id);
        }

        [Fact]
        public void PasswordStrength_RatesLongMixedPasswordsHigher()
        {
            // The next line compares ranks with >, which requires stronger results to have larger
            // enum values.
            Assert.Equal(PasswordCheckResult.VeryWeak, PasswordStrength.CheckPassword("abc"));
            Assert.True(PasswordStrength.CheckPassword("Ab3$xY9!qW2#") > PasswordStrength.CheckPassword("abcdefgh"));
            Assert.True(PasswordStrength.ContainSpecialChar("a$"));
            Assert.False(PasswordStrength.ContainNumber("abc"));
        }

        [Fact]
        public void SQLSecurity_RefusesInjectedText()
        {
            // Injected text is caught whether it uses a quote and an or-clause, mixed-case
            // keywords, or keywords split by a tab and a newline instead of spaces; plain words
            // are not.
            Assert.True(SQLSecurity.IsSqlInject("1' or 1=1"));
            Assert.True(SQLSecurity.IsSqlInject("Select * from t"));
            Assert.True(SQLSecurity.IsSqlInject("select\t*\nfrom t"));
            Assert.False(SQLSecurity.IsSqlInject("plain words"));
            // IsInject returns accepted input unchanged and throws SQLInjectionException on a
            // match instead of returning.
            Assert.Equal("ok", SQLSecurity.IsInject("ok"));
            Assert.Throws<SQLInjectionException>(() => SQLSecurity.IsInject("drop table t"));
        }

        [Fact]
        public void RegionCollection_FindsNamesAndChildren()
        {
            // IDs nest by prefix in this data: 1031 is the parent of 103101 and 103102, as
            // GetChildList and GetParentByCityId confirm.
            RegionCollection rc = RegionCollection.CollectionBuilder();
            // The name is built from the top region down to the requested one, separated by
            // spaces.
            Assert.Equal("中国 浙江 宁波", rc.GetNameByID("103102"));
            // GetNameByID leaves the shared list's order as it is
            Assert.Equal("1001", rc.GetIDByName("北京"));
            Assert.Contains(rc.GetChildList("1031"), r => r.RegionId == "103101");
            Assert.Equal("1031", rc.GetParentByCityId("103102").RegionId);
        }

        [Fact]
        public void SiteMap_WritesUrlSetFile()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            SiteMapConfigModel model = new SiteMapConfigModel();
            model.XmlPath = path;
            // The ampersand in loc must be escaped in the file and come back unescaped when read.
            model.SiteMapData = new List<SiteMapDataModel> { new SiteMapDataModel { loc = "http://localhost/a.aspx?x=1&y=2" } };
            // Writes the file at XmlPath and returns the same XML text.
            string xml = SiteMap.CreateSiteMap(model);
            Assert.Equal(xml, File.ReadAllText(path));
            Assert.Equal("http://localhost/a.aspx?x=1&y=2", XmlHelper.GetXmlTagValue(XmlHelper.GetxDoc(xml), "loc"));
            File.Delete(path);
        }

        [Fact]
        public void VersionMangementUtil_ComparesBigEndianTimestamps()
        {
            // Eight bytes, most significant first, so 255 fills only the last byte.
            byte[] ts = VersionMangementUtil.ConvertLongToTimestamp(255);
            Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 0, 0, 255 }, ts);
            // Adding one carries out of the last byte: ... 00 FF becomes ... 01 00, which reads
            // back as 256.
            byte[] next = VersionMangementUtil.AddTimestamp(ts);
            Assert.Equal(256UL, VersionMangementUtil.ConvertTimestampToLong(next));
            Assert.True(VersionMangementUtil.IsChanged(ts, next));
            // A four-byte array is not accepted as a timestamp, and converting it throws.
            Assert.False(VersionMangementUtil.IsTimestampType(new byte[4]));
            Assert.Throws<ApplicationException>(() => VersionMangementUtil.ConvertTimestampToLong(new byte[4]));
        }

        [Fact]
        public void CacheWrapper_KeepsNewestVersionAndDropsListsOnChange()
        {
            // The two strings name Item's key property and version property.
            CacheWrapper wrapper = new CacheWrapper(typeof(Item), "Id", "Version");
            Item v2 = new Item { Id = 7, Name = "v2", Version = 2 };
            Assert.Same(v2, wrapper.AddPersistedObject(v2));
            // An older version with the same Id does not replace v2, and the call returns the v2
            // already cached.
            Assert.Same(v2, wrapper.AddPersistedObject(new Item { Id = 7, Name = "v1", Version = 1 }));
            Item v3 = new Item { Id = 7, Name = "v3", Version = 3 };
            Assert.Same(v3, wrapper.AddPersistedObject(v3));
            // The key is the type's full name, a colon and the Id, here "Tests.Utils.Item:7".
            Assert.Same(v3, SingletonCache.Cache.Get(typeof(Item) + ":7"));

            MethodBase method = MethodBase.GetCurrentMethod();
            // List results are stored against a method and an argument; this test's own method
            // serves as that key.
            wrapper.AddPersistedObjects(new List<Item> { v3 }, method, 1);
            Assert.NotNull(wrapper.GetPersistedObjects(method, 1));
            // Removing the object also drops the stored list that held it, so the lookup returns
            // null.
            wrapper.RemoveByObject(v3);
            Assert.Null(wrapper.GetPersistedObjects(method, 1));

            wrapper.AddPersistedObject(v3);
            // A SubItem with the same Id is a different type from the wrapper's, so the call
            // throws.
            Assert.Throws<ApplicationException>(() => wrapper.AddPersistedObject(new SubItem { Id = 7, Version = 9 }));
            Assert.Throws<ApplicationException>(() => wrapper.GetInsertingObjects());
        }

        [Fact]
        public void IPInfo_AddsRecordToXmlOutsideRequest()
        {
            IPInfoModel model = new IPInfoModel();
            // A new model's IP is an empty string, not null.
            Assert.Equal("", model.IP);
            model.IP = "127.0.0.1";
            model.IPArea = "本机";
            // Given null, AddIPForXml starts a new document; given the returned XML, it appends to
            // it, so recording the same IP twice gives two IPInfo nodes.
            string xml = IPInfo.AddIPForXml(null, model);
            xml = IPInfo.AddIPForXml(xml, model);
            Assert.Equal(2, XmlHelper.GetxDoc(xml).SelectNodes("/IPInfos/IPInfo[IP='127.0.0.1']").Count);
        }
    }
}
