namespace qualelia.IoConfiguration.Xml.CMS {
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System;
    using System.ComponentModel;
    using System.Collections.ObjectModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("HardwareKonfiguration_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("HardwareKonfiguration", Namespace="")]
    public class HardwareKonfiguration_CMU2HW {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("HACInfo")]
        public HACInfo_CMU2HW HACInfo {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CMU")]
        public CMU_CMU2HW CMU {
            get;
            set;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("HACInfo_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class HACInfo_CMU2HW {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Version")]
        public string Version {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("ErstellungsZeit")]
        public string ErstellungsZeit {
            get;
            set;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("CMU_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CMU_CMU2HW {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<Module_CMU2HW> _modul;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<TCPIPTelegram_CMU2HW> _tCPIPTelegramme;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<VirtualChannel_CMU2HW> _virtuelleKanaele;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<ProcessSignalModul_CMU2HW> _processSignalModules;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Modul")]
        public System.Collections.ObjectModel.Collection<Module_CMU2HW> Modul {
            get {
                return this._modul;
            }
            private set {
                this._modul = value;
            }
        }
        
        public CMU_CMU2HW() {
            this._modul = new System.Collections.ObjectModel.Collection<Module_CMU2HW>();
            this._tCPIPTelegramme = new System.Collections.ObjectModel.Collection<TCPIPTelegram_CMU2HW>();
            this._virtuelleKanaele = new System.Collections.ObjectModel.Collection<VirtualChannel_CMU2HW>();
            this._processSignalModules = new System.Collections.ObjectModel.Collection<ProcessSignalModul_CMU2HW>();
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute("TCPIPTelegramme")]
        [System.Xml.Serialization.XmlArrayItemAttribute("TCPIPTelegramm")]
        public System.Collections.ObjectModel.Collection<TCPIPTelegram_CMU2HW> TCPIPTelegramme {
            get {
                return this._tCPIPTelegramme;
            }
            private set {
                this._tCPIPTelegramme = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TCPIPTelegrammeSpecified {
            get { return TCPIPTelegramme.Count != 0; }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute("VirtuelleKanaele")]
        [System.Xml.Serialization.XmlArrayItemAttribute("VirtuellerKanal")]
        public System.Collections.ObjectModel.Collection<VirtualChannel_CMU2HW> VirtuelleKanaele {
            get {
                return this._virtuelleKanaele;
            }
            private set {
                this._virtuelleKanaele = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VirtuelleKanaeleSpecified {
            get { return VirtuelleKanaele.Count != 0; }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute("ProcessSignalModules")]
        [System.Xml.Serialization.XmlArrayItemAttribute("ProcessSignalModul")]
        public System.Collections.ObjectModel.Collection<ProcessSignalModul_CMU2HW> ProcessSignalModules {
            get {
                return this._processSignalModules;
            }
            private set {
                this._processSignalModules = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProcessSignalModulesSpecified {
            get { return ProcessSignalModules.Count != 0; }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("Id")]
        public uint Id {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("Name")]
        public string Name {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("SerienNr")]
        public string SerienNr {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("Abtastrate")]
        public int Abtastrate {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("SampleAnzahl")]
        public int SampleAnzahl {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("ModulAnzahl")]
        public int ModulAnzahl {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("VirtuelleKanaeleAktiv")]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public bool VirtuelleKanaeleAktivValue {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public bool VirtuelleKanaeleAktivValueSpecified {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool? VirtuelleKanaeleAktiv {
            get {
                if (this.VirtuelleKanaeleAktivValueSpecified) {
                    return this.VirtuelleKanaeleAktivValue;
                }
                else {
                    return ((bool?)(null));
                }
            }
            set {
                this.VirtuelleKanaeleAktivValue = value.GetValueOrDefault();
                this.VirtuelleKanaeleAktivValueSpecified = value.HasValue;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("VirtuelleKanaeleZyklusZeit")]
        public string VirtuelleKanaeleZyklusZeit {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("QualeliaNetAktiv")]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public bool QualeliaNetAktivValue {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public bool QualeliaNetAktivValueSpecified {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool? QualeliaNetAktiv {
            get {
                if (this.QualeliaNetAktivValueSpecified) {
                    return this.QualeliaNetAktivValue;
                }
                else {
                    return ((bool?)(null));
                }
            }
            set {
                this.QualeliaNetAktivValue = value.GetValueOrDefault();
                this.QualeliaNetAktivValueSpecified = value.HasValue;
            }
        }
        
        private string _typprefix_raw;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("TypPrefix")]
        public string TypPrefix_Raw {
            get {
                return this._typprefix_raw;
            }
            set {
                this._typprefix_raw = value;
                TypPrefix = Utils.FromEnumAttribute<TypePrefix_CMU2HW>(value);
            }
        }
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public TypePrefix_CMU2HW? TypPrefix { get; private set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("LogLevel")]
        public uint LogLevel {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("MessbedingungZeitIntervall")]
        public uint MessbedingungZeitIntervall {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("MessbedingungsPruefungsTyp")]
        public uint MessbedingungsPruefungsTyp {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("ApplikationsTyp")]
        public uint ApplikationsTyp {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("Datenanbindung")]
        public bool Datenanbindung {
            get;
            set;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("Module_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Module_CMU2HW {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<Channel_CMU2HW> _kanal;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Kanal")]
        public System.Collections.ObjectModel.Collection<Channel_CMU2HW> Kanal {
            get {
                return this._kanal;
            }
            private set {
                this._kanal = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool KanalSpecified {
            get { return Kanal.Count != 0; }
        }
        
        public Module_CMU2HW() {
            this._kanal = new System.Collections.ObjectModel.Collection<Channel_CMU2HW>();
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("SlotIndex")]
        public int SlotIndex {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("Name")]
        public string Name {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("KanalAnzahl")]
        public uint KanalAnzahl {
            get;
            set;
        }
        
        private string _buffertyp_raw;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("BufferTyp")]
        public string BufferTyp_Raw {
            get {
                return this._buffertyp_raw;
            }
            set {
                this._buffertyp_raw = value;
                BufferTyp = Utils.FromEnumAttribute<BufferType_CMU2HW>(value);
            }
        }
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public BufferType_CMU2HW? BufferTyp { get; private set; }
        
        private string _antialiasingfiltertypevalue_raw;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("AntialiasingFilterType")]
        public string AntialiasingFilterTypeValue_Raw {
            get {
                return this._antialiasingfiltertypevalue_raw;
            }
            set {
                this._antialiasingfiltertypevalue_raw = value;
                AntialiasingFilterType = Utils.FromEnumAttribute<AntialiasingFilterType_CMU2HW>(value);
            }
        }
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public AntialiasingFilterType_CMU2HW? AntialiasingFilterTypeValue { get; private set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public bool AntialiasingFilterTypeValueSpecified {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public AntialiasingFilterType_CMU2HW? AntialiasingFilterType {
            get {
                if (this.AntialiasingFilterTypeValueSpecified) {
                    return this.AntialiasingFilterTypeValue;
                }
                else {
                    return ((AntialiasingFilterType_CMU2HW?)(null));
                }
            }
            set {
                this.AntialiasingFilterTypeValue = value.GetValueOrDefault();
                this.AntialiasingFilterTypeValueSpecified = value.HasValue;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("Channel_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Channel_CMU2HW {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<VirtualTrends_CMU2HW> _virtuelleTrends;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<ChannelMetadataElement_CMU2HW> _kanalDaten;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("VirtuelleTrends")]
        public System.Collections.ObjectModel.Collection<VirtualTrends_CMU2HW> VirtuelleTrends {
            get {
                return this._virtuelleTrends;
            }
            private set {
                this._virtuelleTrends = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VirtuelleTrendsSpecified {
            get { return VirtuelleTrends.Count != 0; }
        }
        
        public Channel_CMU2HW() {
            this._virtuelleTrends = new System.Collections.ObjectModel.Collection<VirtualTrends_CMU2HW>();
            this._kanalDaten = new System.Collections.ObjectModel.Collection<ChannelMetadataElement_CMU2HW>();
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Sensor")]
        public Sensor_CMU2HW Sensor {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute("KanalDaten")]
        [System.Xml.Serialization.XmlArrayItemAttribute("KanalDaten")]
        public System.Collections.ObjectModel.Collection<ChannelMetadataElement_CMU2HW> KanalDaten {
            get {
                return this._kanalDaten;
            }
            private set {
                this._kanalDaten = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("BI")]
        public uint BI {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("Name")]
        public string Name {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("Nummer")]
        public uint Nummer {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("Aktiv")]
        public bool Aktiv {
            get;
            set;
        }
        
        private string _signaltyp_raw;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("SignalTyp")]
        public string SignalTyp_Raw {
            get {
                return this._signaltyp_raw;
            }
            set {
                this._signaltyp_raw = value;
                SignalTyp = Utils.FromEnumAttribute<SignalTyp_CMU2HW>(value);
            }
        }
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public SignalTyp_CMU2HW? SignalTyp { get; private set; }
        
        private string _buffertyp_raw;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("BufferTyp")]
        public string BufferTyp_Raw {
            get {
                return this._buffertyp_raw;
            }
            set {
                this._buffertyp_raw = value;
                BufferTyp = Utils.FromEnumAttribute<BufferType_CMU2HW>(value);
            }
        }
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public BufferType_CMU2HW? BufferTyp { get; private set; }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("VirtualTrends_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class VirtualTrends_CMU2HW {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<VirtualTrend_CMU2HW> _vTrend;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("VTrend")]
        public System.Collections.ObjectModel.Collection<VirtualTrend_CMU2HW> VTrend {
            get {
                return this._vTrend;
            }
            private set {
                this._vTrend = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VTrendSpecified {
            get { return VTrend.Count != 0; }
        }
        
        public VirtualTrends_CMU2HW() {
            this._vTrend = new System.Collections.ObjectModel.Collection<VirtualTrend_CMU2HW>();
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("VirtualTrend_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class VirtualTrend_CMU2HW {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("Id")]
        public string Id {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("Name")]
        public string Name {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("MV")]
        public string MV {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("MVP")]
        public string MVP {
            get;
            set;
        }
    }
}
