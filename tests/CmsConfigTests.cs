/*
 * Checks that the CMS configuration classes survive a read and a write through XmlSerializer. Each
 * test deserializes an XML string or an embedded resource into a root type and asserts that
 * attribute text arrives as the expected enum member or number. Most tests then serialize the
 * object back through AssertWritesBack and require the output to match the input element for
 * element. The tests share no state, and each call builds its own serializer.
 */
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using qualelia.IoConfiguration.Xml.CMS;
using velleNex.Config.Properties;
using Xunit;

namespace vellaro.logiVis.Tests
{
    // The CMS configuration classes (velleNex.Config) read and write their documents through XmlSerializer.
    public class CmsConfigTests
    {
        /// <summary>
        /// The root element of the text must be the one type T is mapped to, or Deserialize fails
        /// instead of returning a partial object.
        /// </summary>
        private static T Read<T>(string xml) => (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));

        /// <summary>
        /// Decodes the bytes with StreamReader's encoding detection and hands the text to the
        /// string overload, so byte content such as resource data is read the same way as literal
        /// XML.
        /// </summary>
        private static T Read<T>(byte[] data) => Read<T>(new StreamReader(new MemoryStream(data)).ReadToEnd());

        private static void AssertWritesBack(object config, string xml)
        {
            // Mapping the empty prefix to the empty namespace stops XmlSerializer from adding its
            // xmlns:xsi and xmlns:xsd declarations to the root; without it the bare input would
            // differ from the output by those attributes.
            XmlSerializerNamespaces pNamespaces = new XmlSerializerNamespaces();
            pNamespaces.Add("", "");
            StringWriter pWriter = new StringWriter();
            new XmlSerializer(config.GetType()).Serialize(pWriter, config, pNamespaces);
            // XElement.Parse drops insignificant whitespace on both sides, so the serializer's
            // indentation does not count, but names, attribute values and child order must all
            // agree; the serialized text is the failure message.
            Assert.True(XNode.DeepEquals(XElement.Parse(xml), XElement.Parse(pWriter.ToString())), pWriter.ToString());
        }

        [Fact]
        public void HardwareConfigurationReadsEnumsAndWritesBack()
        {
            // The attribute texts "Range Max" and "Debounce Time" contain spaces, and the
            // assertions below expect them as the members Range_Max and Debounce_Time. The doubled
            // SensorDaten and KanalDaten elements are an outer list holding items of the same
            // name.
            string xml = "<HardwareKonfiguration><CMU Id=\"2\" Name=\"CMU2\" Abtastrate=\"0\" SampleAnzahl=\"0\" ModulAnzahl=\"1\" TypPrefix=\"CMU\" LogLevel=\"0\" MessbedingungZeitIntervall=\"0\" MessbedingungsPruefungsTyp=\"0\" ApplikationsTyp=\"0\" Datenanbindung=\"true\">"
                + "<Modul SlotIndex=\"1\" Name=\"DI\" KanalAnzahl=\"1\" BufferTyp=\"LSp\"><Kanal BI=\"7\" Name=\"Door\" Nummer=\"1\" Aktiv=\"true\" SignalTyp=\"Digital\">"
                + "<VirtuelleTrends><VTrend Id=\"3\" Name=\"Count\" /></VirtuelleTrends><Sensor Name=\"Switch\" SignalTyp=\"Digital\"><SensorDaten><SensorDaten Name=\"Range Max\" Einheit=\"V\" Wert=\"24\" /></SensorDaten></Sensor>"
                + "<KanalDaten><KanalDaten Name=\"Debounce Time\" Einheit=\"ms\" Wert=\"5\" /></KanalDaten></Kanal></Modul>"
                + "<VirtuelleKanaele><VirtuellerKanal Index=\"0\"><VirtuelleTrends><VTrend Id=\"4\" Name=\"Sum\" /></VirtuelleTrends></VirtuellerKanal></VirtuelleKanaele></CMU></HardwareKonfiguration>";
            HardwareKonfiguration_CMU2HW pConfig = Read<HardwareKonfiguration_CMU2HW>(xml);
            Channel_CMU2HW pChannel = pConfig.CMU.Modul[0].Kanal[0];
            Assert.Equal(TypePrefix_CMU2HW.CMU, pConfig.CMU.TypPrefix);
            Assert.Equal(SignalTyp_CMU2HW.Digital, pChannel.SignalTyp);
            Assert.Equal(SignalTyp_CMU2HW.Digital, pChannel.Sensor.SignalTyp);
            Assert.Equal(SensorMetadataName_CMU2HW.Range_Max, pChannel.Sensor.SensorDaten[0].Name);
            Assert.Equal(ChannelMetadataName_CMU2HW.Debounce_Time, pChannel.KanalDaten[0].Name);
            // Each VirtuelleTrends entry carries its own VTrend list, hence the three indexes.
            Assert.Equal("Sum", pConfig.CMU.VirtuelleKanaele[0].VirtuelleTrends[0].VTrend[0].Name);
            // The write-back must keep zero-valued attributes such as Abtastrate="0" and the
            // lowercase "true" of the booleans.
            AssertWritesBack(pConfig, xml);
        }

        [Fact]
        public void AnalysisAndMeasuringConditionsReadAndWriteBack()
        {
            string an = "<AnalyseKonfiguration><Kanal BI=\"3\"><VTrend Index=\"0\" Id=\"5\" Name=\"Order1\" SiT=\"1\"><CMUB BId=\"2\"><BP Key=\"Ordnungsanalyse\" Arg=\"1\" /></CMUB>"
                + "<SdMG Index=\"0\" SdMT=\"0\" StartSMId=\"0\" Int=\"false\" EndSMId=\"0\" /></VTrend></Kanal></AnalyseKonfiguration>";
            string mc = "<MessbedingungKonfiguration><Messbedingungen Anzahl=\"1\"><Messbedingung Index=\"0\" MessbedingungId=\"2\" Name=\"Run\" MaximaleMessAnzahlProZeitIntervall=\"3\" DiskQuotaLimit=\"100\" Aktiv=\"true\">"
                + "<SensorenZumAufzeichnen><Sensor BI=\"7\" BufferTyp=\"LSp\" /></SensorenZumAufzeichnen></Messbedingung></Messbedingungen></MessbedingungKonfiguration>";
            AnalysisConfiguration_CMU2AN pAnalysis = Read<AnalysisConfiguration_CMU2AN>(an);
            MeasuringConditionKonfiguration_CMU2MC pConditions = Read<MeasuringConditionKonfiguration_CMU2MC>(mc);
            Assert.Equal(Key_CMU2AN.Ordnungsanalyse, pAnalysis.Kanal.VTrend[0].CMUB.BP[0].Key);
            // DiskQuotaLimit is compared as 100u, so the property must be unsigned for the values
            // to compare equal.
            Assert.Equal(100u, pConditions.Messbedingungen.Messbedingung[0].DiskQuotaLimit);
            Assert.Equal(BufferType_CMU2MC.LSp, pConditions.Messbedingungen.Messbedingung[0].SensorenZumAufzeichnen[0].BufferTyp);
            AssertWritesBack(pAnalysis, an);
            AssertWritesBack(pConditions, mc);
        }

        [Fact]
        public void EmbeddedResourcesReadAsTheirRoots()
        {
            // Only the first channel's sensor, trend or condition is checked in each resource,
            // enough to show that the content parses with its own root type.
            Assert.Equal(SignalTyp_CMU2HW.Analog, Read<HardwareKonfiguration_CMU2HW>(Resources.Hardware).CMU.Modul[0].Kanal[0].Sensor.SignalTyp);
            Assert.Equal("RMS", Read<AnalysisConfiguration_CMU2AN>(Resources.Analysis).Kanal.VTrend[0].Name);
            Assert.Equal("Always", Read<MeasuringConditionKonfiguration_CMU2MC>(Resources.MeasuringCondition).Messbedingungen.Messbedingung[0].Name);
        }

        [Fact]
        public void UnknownEnumTextKeepsRawTextOnly()
        {
            // "Pneumatic" names no SignalTyp member, and Name and TypPrefix are left out of CMU,
            // Modul and Kanal.
            string xml = "<HardwareKonfiguration><CMU Id=\"1\" Abtastrate=\"0\" SampleAnzahl=\"0\" ModulAnzahl=\"1\" LogLevel=\"0\" MessbedingungZeitIntervall=\"0\" MessbedingungsPruefungsTyp=\"0\" ApplikationsTyp=\"0\" Datenanbindung=\"false\">"
                + "<Modul SlotIndex=\"0\" KanalAnzahl=\"1\"><Kanal BI=\"1\" Nummer=\"0\" Aktiv=\"false\" SignalTyp=\"Pneumatic\"><KanalDaten /></Kanal></Modul></CMU></HardwareKonfiguration>";
            HardwareKonfiguration_CMU2HW pConfig = Read<HardwareKonfiguration_CMU2HW>(xml);
            // An unknown enum text leaves the typed property null and does not throw.
            Assert.Null(pConfig.CMU.Modul[0].Kanal[0].SignalTyp);
            Assert.Equal("Pneumatic", pConfig.CMU.Modul[0].Kanal[0].SignalTyp_Raw);
            // Write-back must emit the raw text "Pneumatic" again, leave out the absent attributes
            // and keep the empty KanalDaten element.
            AssertWritesBack(pConfig, xml);
        }
    }
}
