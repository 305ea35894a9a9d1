namespace qualelia.IoConfiguration.Xml.CMS {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("Sensor_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Sensor_CMU2HW {

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<SensorMetadataElement_CMU2HW> _sensorDaten;

        private string _signaltyp_raw;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("SensorDaten")]
        [System.Xml.Serialization.XmlArray("SensorDaten")]
        public System.Collections.ObjectModel.Collection<SensorMetadataElement_CMU2HW> SensorDaten {
            get {
                return this._sensorDaten;
            }
            private set {
                this._sensorDaten = value;
            }
        }

        public Sensor_CMU2HW() {
            this._sensorDaten = new System.Collections.ObjectModel.Collection<SensorMetadataElement_CMU2HW>();
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Resampling")]
        public Resampling_CMU2HW Resampling { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Name")]
        public string Name { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("SerienNr")]
        public string SerienNr { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Einheit")]
        public string Einheit { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("SignalTyp")]
        public string SignalTyp_Raw {
            get {
                return this._signaltyp_raw;
            }
            set {
                this._signaltyp_raw = value;
                this.SignalTyp = Utils.FromEnumAttribute<SignalTyp_CMU2HW>(value);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public SignalTyp_CMU2HW ? SignalTyp { get; private set; }

        [System.Xml.Serialization.XmlAttributeAttribute("TRSFilterId")]
        public string TRSFilterId { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("TRSFilterTypId")]
        public string TRSFilterTypId { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("SensorMetadata_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SensorMetadata_CMU2HW {

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<SensorMetadataElement_CMU2HW> _sensorDaten;
        
        [System.Xml.Serialization.XmlElementAttribute("SensorDaten")]
        public System.Collections.ObjectModel.Collection<SensorMetadataElement_CMU2HW> SensorDaten {
            get {
                return this._sensorDaten;
            }
            private set {
                this._sensorDaten = value; 
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool SensorDatenSpecified {
            get {
                return this.SensorDaten.Count != 0;
            }
        } 

        public SensorMetadata_CMU2HW() {
            this._sensorDaten = new System.Collections.ObjectModel.Collection<SensorMetadataElement_CMU2HW>();
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("SensorMetadataElement_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SensorMetadataElement_CMU2HW {

        private string _name_raw;
        
        [System.Xml.Serialization.XmlAttributeAttribute("Name")]
        public string Name_Raw {
            get {
                return this._name_raw;
            }
            set {
                this._name_raw = value;
                this.Name = Utils.FromEnumAttribute<SensorMetadataName_CMU2HW>(value);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public SensorMetadataName_CMU2HW ? Name { get; private set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Einheit")]
        public string Einheit { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Wert")]
        public float Wert { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("Resampling_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Resampling_CMU2HW {
        
        [System.Xml.Serialization.XmlElementAttribute("DrehzahlResampling")]
        public RotationSpeedResampling_CMU2HW DrehzahlResampling { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("RotationSpeedResampling_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RotationSpeedResampling_CMU2HW {
        
        [System.Xml.Serialization.XmlElementAttribute("CMUB")]
        public CMUB_CMU2HW CMUB { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("DrehzahlSignalBI")]
        public uint DrehzahlSignalBI { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("CMUB_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CMUB_CMU2HW {

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<BP_CMU2HW> _bP;
        
        [System.Xml.Serialization.XmlElementAttribute("BP")]
        public System.Collections.ObjectModel.Collection<BP_CMU2HW> BP {
            get {
                return this._bP;
            }
            private set {
                this._bP = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool BPSpecified {
            get {
                return this.BP.Count != 0;
            }
        } 

        public CMUB_CMU2HW() {
            this._bP = new System.Collections.ObjectModel.Collection<BP_CMU2HW>();
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Kz")]
        public string Kz { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("BId")]
        public uint BId { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Mul")]
        public uint Mul { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("BP_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class BP_CMU2HW {

        private string _key_raw;
        
        [System.Xml.Serialization.XmlAttributeAttribute("Key")]
        public string Key_Raw {
            get {
                return this._key_raw;
            }
            set {
                this._key_raw = value;
                this.Key = Utils.FromEnumAttribute<Key_CMU2HW>(value);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public Key_CMU2HW ? Key { get; private set; }

        [System.Xml.Serialization.XmlAttributeAttribute("Arg")]
        public uint Arg { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("ChannelMetadata_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ChannelMetadata_CMU2HW {

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<ChannelMetadataElement_CMU2HW> _kanalDaten;
        
        [System.Xml.Serialization.XmlElementAttribute("KanalDaten")]
        public System.Collections.ObjectModel.Collection<ChannelMetadataElement_CMU2HW> KanalDaten {
            get {
                return this._kanalDaten;
            }
            private set {
                this._kanalDaten = value; 
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool KanalDatenSpecified {
            get {
                return this.KanalDaten.Count != 0;
            }
        } 

        public ChannelMetadata_CMU2HW() {
            this._kanalDaten = new System.Collections.ObjectModel.Collection<ChannelMetadataElement_CMU2HW>();
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("ChannelMetadataElement_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ChannelMetadataElement_CMU2HW {

        private string _name_raw;
        
        [System.Xml.Serialization.XmlAttributeAttribute("Name")]
        public string Name_Raw {
            get {
                return this._name_raw;
            }
            set {
                this._name_raw = value;
                this.Name = Utils.FromEnumAttribute<ChannelMetadataName_CMU2HW>(value);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ChannelMetadataName_CMU2HW ? Name { get; private set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Einheit")]
        public string Einheit { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Wert")]
        public float Wert { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("TCPIPTelegrams_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TCPIPTelegrams_CMU2HW {

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<TCPIPTelegram_CMU2HW> _tCPIPTelegramm;
        
        [System.Xml.Serialization.XmlElementAttribute("TCPIPTelegramm")]
        public System.Collections.ObjectModel.Collection<TCPIPTelegram_CMU2HW> TCPIPTelegramm {
            get {
                return this._tCPIPTelegramm;
            }
            private set {
                this._tCPIPTelegramm = value; 
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool TCPIPTelegrammSpecified {
            get {
                return this.TCPIPTelegramm.Count != 0;
            }
        } 

        public TCPIPTelegrams_CMU2HW() {
            this._tCPIPTelegramm = new System.Collections.ObjectModel.Collection<TCPIPTelegram_CMU2HW>();
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("TCPIPTelegram_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TCPIPTelegram_CMU2HW {

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<TCPIPChannel_CMU2HW> _tCPIPKanal;
        
        [System.Xml.Serialization.XmlElementAttribute("TCPIPKanal")]
        public System.Collections.ObjectModel.Collection<TCPIPChannel_CMU2HW> TCPIPKanal {
            get {
                return this._tCPIPKanal;
            }
            private set {
                this._tCPIPKanal = value; 
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool TCPIPKanalSpecified {
            get {
                return this.TCPIPKanal.Count != 0;
            }
        } 

        public TCPIPTelegram_CMU2HW() {
            this._tCPIPKanal = new System.Collections.ObjectModel.Collection<TCPIPChannel_CMU2HW>();
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Senden")]
        public bool Senden { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Name")]
        public string Name { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("IPAdresse")]
        public string IPAdresse { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Port")]
        public uint Port { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("KanalAnzahl")]
        public uint KanalAnzahl { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("VerbindungsaufbauAktiv")]
        public bool VerbindungsaufbauAktiv { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Aktiv")]
        public bool Aktiv { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("IstBigEndian")]
        public bool IstBigEndian { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("ZyklusZeit")]
        public uint ZyklusZeit { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("SendeTypNummer")]
        public string SendeTypNummer { get; set; }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlAttributeAttribute("TId")]
        public uint TIdValue { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool TIdValueSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public uint ? TId {
            get {
                if(this.TIdValueSpecified) {
                    return this.TIdValue;
                }
                else {
                    return default(uint?);
                }
            }
            set {
                this.TIdValue = value.GetValueOrDefault();
                this.TIdValueSpecified = value.HasValue;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("UpdateMode")]
        public string UpdateMode { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("TCPIPChannel_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TCPIPChannel_CMU2HW {

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<VirtualTrend_CMU2HW> _virtuelleTrends;

        private string _buffertyp_raw;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("VTrend")]
        [System.Xml.Serialization.XmlArray("VirtuelleTrends")]
        public System.Collections.ObjectModel.Collection<VirtualTrend_CMU2HW> VirtuelleTrends {
            get {
                return this._virtuelleTrends;
            }
            private set {
                this._virtuelleTrends = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool VirtuelleTrendsSpecified {
            get {
                return this.VirtuelleTrends.Count != 0;
            }
        } 

        public TCPIPChannel_CMU2HW() {
            this._virtuelleTrends = new System.Collections.ObjectModel.Collection<VirtualTrend_CMU2HW>();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlAttributeAttribute("BI")]
        public uint BIValue { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool BIValueSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public uint ? BI {
            get {
                if(this.BIValueSpecified) {
                    return this.BIValue;
                }
                else {
                    return default(uint?);
                }
            }
            set {
                this.BIValue = value.GetValueOrDefault();
                this.BIValueSpecified = value.HasValue;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Index")]
        public uint Index { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("BufferTyp")]
        public string BufferTyp_Raw {
            get {
                return this._buffertyp_raw;
            }
            set {
                this._buffertyp_raw = value;
                this.BufferTyp = Utils.FromEnumAttribute<BufferType_CMU2HW>(value);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public BufferType_CMU2HW ? BufferTyp { get; private set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Name")]
        public string Name { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Typ")]
        public uint Typ { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("MV")]
        public string MV { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("MVP")]
        public string MVP { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Einheit")]
        public string Einheit { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("VirtualChannels_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class VirtualChannels_CMU2HW {

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<VirtualChannel_CMU2HW> _virtuellerKanal;
        
        [System.Xml.Serialization.XmlElementAttribute("VirtuellerKanal")]
        public System.Collections.ObjectModel.Collection<VirtualChannel_CMU2HW> VirtuellerKanal {
            get {
                return this._virtuellerKanal;
            }
            private set {
                this._virtuellerKanal = value; 
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool VirtuellerKanalSpecified {
            get {
                return this.VirtuellerKanal.Count != 0;
            }
        } 

        public VirtualChannels_CMU2HW() {
            this._virtuellerKanal = new System.Collections.ObjectModel.Collection<VirtualChannel_CMU2HW>();
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("VirtualChannel_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class VirtualChannel_CMU2HW {

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<VirtualTrends_CMU2HW> _virtuelleTrends;
        
        [System.Xml.Serialization.XmlElementAttribute("VirtuelleTrends")]
        public System.Collections.ObjectModel.Collection<VirtualTrends_CMU2HW> VirtuelleTrends {
            get {
                return this._virtuelleTrends;
            }
            private set {
                this._virtuelleTrends = value; 
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool VirtuelleTrendsSpecified {
            get {
                return this.VirtuelleTrends.Count != 0;
            }
        } 

        public VirtualChannel_CMU2HW() {
            this._virtuelleTrends = new System.Collections.ObjectModel.Collection<VirtualTrends_CMU2HW>();
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Index")]
        public uint Index { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("ProcessSignalModules_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProcessSignalModules_CMU2HW {

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<ProcessSignalModul_CMU2HW> _processSignalModul;
        
        [System.Xml.Serialization.XmlElementAttribute("ProcessSignalModul")]
        public System.Collections.ObjectModel.Collection<ProcessSignalModul_CMU2HW> ProcessSignalModul {
            get {
                return this._processSignalModul;
            }
            private set {
                this._processSignalModul = value; 
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool ProcessSignalModulSpecified {
            get {
                return this.ProcessSignalModul.Count != 0;
            }
        } 

        public ProcessSignalModules_CMU2HW() {
            this._processSignalModul = new System.Collections.ObjectModel.Collection<ProcessSignalModul_CMU2HW>();
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("ProcessSignalModul_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProcessSignalModul_CMU2HW {

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<ProcessSignal_CMU2HW> _processSignal;
        
        [System.Xml.Serialization.XmlElementAttribute("ProcessSignal")]
        public System.Collections.ObjectModel.Collection<ProcessSignal_CMU2HW> ProcessSignal {
            get {
                return this._processSignal;
            }
            private set {
                this._processSignal = value; 
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool ProcessSignalSpecified {
            get {
                return this.ProcessSignal.Count != 0;
            }
        } 

        public ProcessSignalModul_CMU2HW() {
            this._processSignal = new System.Collections.ObjectModel.Collection<ProcessSignal_CMU2HW>();
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Name")]
        public string Name { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Aktiv")]
        public bool Aktiv { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Timebase")]
        public decimal Timebase { get; set; }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlAttributeAttribute("PSId")]
        public uint PSIdValue { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool PSIdValueSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public uint ? PSId {
            get {
                if(this.PSIdValueSpecified) {
                    return this.PSIdValue;
                }
                else {
                    return default(uint?);
                }
            }
            set {
                this.PSIdValue = value.GetValueOrDefault();
                this.PSIdValueSpecified = value.HasValue;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("ProcessSignal_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProcessSignal_CMU2HW {

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<ProcessSignalTrend_CMU2HW> _trends;

        private string _buffertyp_raw;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("VTrend")]
        [System.Xml.Serialization.XmlArray("Trends")]
        public System.Collections.ObjectModel.Collection<ProcessSignalTrend_CMU2HW> Trends {
            get {
                return this._trends;
            }
            private set {
                this._trends = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool TrendsSpecified {
            get {
                return this.Trends.Count != 0;
            }
        } 

        public ProcessSignal_CMU2HW() {
            this._trends = new System.Collections.ObjectModel.Collection<ProcessSignalTrend_CMU2HW>();
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("BI")]
        public uint BI { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Index")]
        public uint Index { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("BufferTyp")]
        public string BufferTyp_Raw {
            get {
                return this._buffertyp_raw;
            }
            set {
                this._buffertyp_raw = value;
                this.BufferTyp = Utils.FromEnumAttribute<BufferType_CMU2HW>(value);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public BufferType_CMU2HW ? BufferTyp { get; private set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Name")]
        public string Name { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("IstDigital")]
        public bool IstDigital { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Aktiv")]
        public bool Aktiv { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Expression")]
        public string Expression { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Einheit")]
        public string Einheit { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("ProcessSignalTrends_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProcessSignalTrends_CMU2HW {

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<ProcessSignalTrend_CMU2HW> _vTrend;
        
        [System.Xml.Serialization.XmlElementAttribute("VTrend")]
        public System.Collections.ObjectModel.Collection<ProcessSignalTrend_CMU2HW> VTrend {
            get {
                return this._vTrend;
            }
            private set {
                this._vTrend = value; 
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool VTrendSpecified {
            get {
                return this.VTrend.Count != 0;
            }
        } 

        public ProcessSignalTrends_CMU2HW() {
            this._vTrend = new System.Collections.ObjectModel.Collection<ProcessSignalTrend_CMU2HW>();
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("ProcessSignalTrend_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProcessSignalTrend_CMU2HW {
        
        [System.Xml.Serialization.XmlElementAttribute("CMUB")]
        public ProcessSignalCMUB_CMU2HW CMUB { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Id")]
        public uint Id { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Name")]
        public string Name { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Einheit")]
        public string Einheit { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Gw")]
        public string Gw { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("ProcessSignalCMUB_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProcessSignalCMUB_CMU2HW {

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<ProcessSignalBP_CMU2HW> _bP;
        
        [System.Xml.Serialization.XmlElementAttribute("BP")]
        public System.Collections.ObjectModel.Collection<ProcessSignalBP_CMU2HW> BP {
            get {
                return this._bP;
            }
            private set {
                this._bP = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool BPSpecified {
            get {
                return this.BP.Count != 0;
            }
        } 

        public ProcessSignalCMUB_CMU2HW() {
            this._bP = new System.Collections.ObjectModel.Collection<ProcessSignalBP_CMU2HW>();
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Kz")]
        public string Kz { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("BId")]
        public uint BId { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Mul")]
        public string Mul { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("ProcessSignalBP_CMU2HW", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProcessSignalBP_CMU2HW {
        
        [System.Xml.Serialization.XmlAttributeAttribute("Key")]
        public string Key { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Arg")]
        public string Arg { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("MeasuringConditionKonfiguration_CMU2MC", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("MessbedingungKonfiguration", Namespace="")]
    public class MeasuringConditionKonfiguration_CMU2MC {
        
        [System.Xml.Serialization.XmlElementAttribute("HACInfo")]
        public HACInfo_CMU2MC HACInfo { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("Messbedingungen")]
        public MeasuringConditions_CMU2MC Messbedingungen { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("CMU")]
        public CMU_CMU2MC CMU { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("HACInfo_CMU2MC", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class HACInfo_CMU2MC {
        
        [System.Xml.Serialization.XmlElementAttribute("Version")]
        public string Version { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("ErstellungsZeit")]
        public string ErstellungsZeit { get; set; }
    }
}
