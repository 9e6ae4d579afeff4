using Codeplex.Data;
using GaldaLix.Common;
using GaldaLix.Common.DynamicJsonLIB;
using GaldaLix.Model.Data.info;
using Xunit;

namespace GaldaLix.Tests
{
    public class CommonTests
    {
        private const string ProjectorInfoJson =
            "{\"projector\":{\"feature\":{\"name\":\"nwdownload\",\"mac\":\"00:11:22:33:44:55\",\"pjname\":\"EB-1\"," +
            "\"serial\":\"SN1\",\"dump\":{\"available\":\"true\"}," +
            "\"version\":{\"p\":{\"series\":\"S\",\"model\":\"M\",\"destination\":\"D\",\"e_model\":\"E\",\"revision\":\"1.02\"}," +
            "\"s1A\":{\"revision\":\"0003\"},\"s1B\":{\"revision\":\"----\"}}}}," +
            "\"smf\":{\"feature\":{\"version\":{\"P\":{\"revision\":\"bad\"}}}}}";

        [Fact]
        public void ProjectorInfoIsReadFromItsJson()
        {
            var info = new HTTPProjectorInfo();
            Assert.True(info.ParseJsonData(ProjectorInfoJson));
            Assert.Equal("00:11:22:33:44:55", info.Mac);
            Assert.Equal("EB-1", info.Model);
            Assert.True(info.IsSupportPjConfigDumpData);
            // The main version and the supported subsystem are listed; the unsupported one is not.
            Assert.Equal(new[] { "P", "S1A" }, info.Versions.ConvertAll(v => v.Type).ToArray());
            Assert.False(info.IsSupportSMFDevice);
        }

        [Fact]
        public void ProjectorInfoOfAnotherPageIsRefused()
        {
            var info = new HTTPProjectorInfo();
            Assert.False(info.ParseJsonData(ProjectorInfoJson.Replace("nwdownload", "other")));
            Assert.False(info.ParseJsonData("not json"));
            Assert.False(info.ParseJsonData("{\"projector\":{}}"));
        }

        [Fact]
        public void JsonBuiltThroughTheHelperIsWrittenWithNumbersAsDouble()
        {
            dynamic root = new DynamicJson();
            DynamicJsonHelper.SetMember(root, "Header", new { CreateDateTime = "2026-01-01T00:00:00Z" });
            var devices = DynamicJsonHelper.CreateArray(root, "Devices", 2) as DynamicJson;
            var second = DynamicJsonHelper.GetMember(devices, "1") as DynamicJson;
            DynamicJsonHelper.SetMember(second, "DeviceSerial", "X1");
            string text = root.ToString();
            Assert.Equal("{\"Header\":{\"CreateDateTime\":\"2026-01-01T00:00:00Z\"},\"Devices\":[{},{\"DeviceSerial\":\"X1\"}]}", text);

            var back = DynamicJson.Parse("{\"n\":3}") as DynamicJson;
            Assert.Equal(3.0, DynamicJsonHelper.GetMember(back, "n"));
            Assert.Null(DynamicJsonHelper.GetMember(back, "missing"));
        }

        [Fact]
        public void LanguageOutOfRangeFallsBackToEnglish()
        {
            Assert.Equal(Localize.LanguageID.English, Localize.CheckLanguageID((Localize.LanguageID)99));
            Assert.Equal(Localize.LanguageID.English, Localize.CheckLanguageID((Localize.LanguageID)(-1)));
            Assert.Equal(Localize.LanguageID.Hebrew, Localize.CheckLanguageID(Localize.LanguageID.Hebrew));
            Assert.Equal("EN-US", Localize.LanguageIdentifier(Localize.LanguageID.English));
        }
    }
}
