namespace qualelia.IoConfiguration.Xml.CMS {
    using System;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Collections.ObjectModel;
    using System.CodeDom.Compiler;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="AntialiasingFilterType_CMU2HW", Namespace="")]
    public enum AntialiasingFilterType_CMU2HW {
        
        [System.Xml.Serialization.XmlEnumAttribute("")]
        Empty,

        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        
        [System.Xml.Serialization.XmlEnumAttribute("3")]
        Item3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="BufferType_CMU2HW", Namespace="")]
    public enum BufferType_CMU2HW {
        
        HSp,
        
        LSp,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="BufferType_CMU2MC", Namespace="")]
    public enum BufferType_CMU2MC {
        
        HSp,
        
        LSp,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="ChannelMetadataName_CMU2HW", Namespace="")]
    public enum ChannelMetadataName_CMU2HW {
        
        [System.Xml.Serialization.XmlEnumAttribute("Resolution Min")]
        Resolution_Min,
        
        [System.Xml.Serialization.XmlEnumAttribute("Resolution Max")]
        Resolution_Max,
        
        [System.Xml.Serialization.XmlEnumAttribute("Antialiasing Filter")]
        Antialiasing_Filter,
        
        Gain,
        
        [System.Xml.Serialization.XmlEnumAttribute("Debounce Time")]
        Debounce_Time,
        
        [System.Xml.Serialization.XmlEnumAttribute("Debounce Filter")]
        Debounce_Filter,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="Key_CMU2AN", Namespace="")]
    public enum Key_CMU2AN {
        
        UntereGrenzfrequenz,
        
        ObereGrenzfrequenz,
        
        Ordnungsanalyse,
        
        OrdnungsVielfache,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="Key_CMU2HW", Namespace="")]
    public enum Key_CMU2HW {
        
        Zeitverzoegerung,
        
        ZeitfensterGleitenderMittelwert,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="SensorMetadataName_CMU2HW", Namespace="")]
    public enum SensorMetadataName_CMU2HW {
        
        Sensitivity,
        
        Offset,
        
        [System.Xml.Serialization.XmlEnumAttribute("Range Min")]
        Range_Min,
        
        [System.Xml.Serialization.XmlEnumAttribute("Range Max")]
        Range_Max,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="SignalTyp_CMU2HW", Namespace="")]
    public enum SignalTyp_CMU2HW {
        
        Analog,
        
        Digital,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="TypePrefix_CMU2HW", Namespace="")]
    public enum TypePrefix_CMU2HW {
        
        [System.Xml.Serialization.XmlEnumAttribute("")]
        Empty,
        
        CMU,
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="MeasuringConditions_CMU2MC", Namespace="")]
    public class MeasuringConditions_CMU2MC {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<MeasuringCondition_CMU2MC> _messbedingung;
        
        [System.Xml.Serialization.XmlElementAttribute("Messbedingung")]
        public System.Collections.ObjectModel.Collection<MeasuringCondition_CMU2MC> Messbedingung {
            get => this._messbedingung;
            private set => this._messbedingung = value;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MessbedingungSpecified => this.Messbedingung.Count != 0;

        public MeasuringConditions_CMU2MC() {
            this._messbedingung = new System.Collections.ObjectModel.Collection<MeasuringCondition_CMU2MC>();
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Anzahl")]
        public uint Anzahl { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="MeasuringCondition_CMU2MC", Namespace="")]
    public class MeasuringCondition_CMU2MC {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<BIReference_CMU2MC> _sensorenZumAufzeichnen;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<BIReference_CMU2MC> _tCPIPKanaeleZumAufzeichnen;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<BIReference_CMU2MC> _prozessSignaleZumAufzeichnen;
        
        [System.Xml.Serialization.XmlArrayAttribute("SensorenZumAufzeichnen")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Sensor")]
        public System.Collections.ObjectModel.Collection<BIReference_CMU2MC> SensorenZumAufzeichnen {
            get => this._sensorenZumAufzeichnen;
            private set => this._sensorenZumAufzeichnen = value;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SensorenZumAufzeichnenSpecified => this.SensorenZumAufzeichnen.Count != 0;

        public MeasuringCondition_CMU2MC() {
            this._sensorenZumAufzeichnen = new System.Collections.ObjectModel.Collection<BIReference_CMU2MC>();
            this._tCPIPKanaeleZumAufzeichnen = new System.Collections.ObjectModel.Collection<BIReference_CMU2MC>();
            this._prozessSignaleZumAufzeichnen = new System.Collections.ObjectModel.Collection<BIReference_CMU2MC>();
        }
        
        [System.Xml.Serialization.XmlArrayAttribute("TCPIPKanaeleZumAufzeichnen")]
        [System.Xml.Serialization.XmlArrayItemAttribute("TCPIPKanal")]
        public System.Collections.ObjectModel.Collection<BIReference_CMU2MC> TCPIPKanaeleZumAufzeichnen {
            get => this._tCPIPKanaeleZumAufzeichnen;
            private set => this._tCPIPKanaeleZumAufzeichnen = value;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TCPIPKanaeleZumAufzeichnenSpecified => this.TCPIPKanaeleZumAufzeichnen.Count != 0;
        
        [System.Xml.Serialization.XmlArrayAttribute("ProzessSignaleZumAufzeichnen")]
        [System.Xml.Serialization.XmlArrayItemAttribute("ProcessSignal")]
        public System.Collections.ObjectModel.Collection<BIReference_CMU2MC> ProzessSignaleZumAufzeichnen {
            get => this._prozessSignaleZumAufzeichnen;
            private set => this._prozessSignaleZumAufzeichnen = value;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProzessSignaleZumAufzeichnenSpecified => this.ProzessSignaleZumAufzeichnen.Count != 0;
        
        [System.Xml.Serialization.XmlAttributeAttribute("Index")]
        public uint Index { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("MessbedingungId")]
        public uint MessbedingungId { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Name")]
        public string Name { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("MaximaleMessAnzahlProZeitIntervall")]
        public uint MaximaleMessAnzahlProZeitIntervall { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("DiskQuotaLimit")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public uint DiskQuotaLimitValue { get; set; }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool DiskQuotaLimitValueSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public uint? DiskQuotaLimit {
            get =>
                this.DiskQuotaLimitValueSpecified
                    ? (uint?)this.DiskQuotaLimitValue
                    : null;

            set {
                this.DiskQuotaLimitValue = value ?? default(uint);
                this.DiskQuotaLimitValueSpecified = value != null;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Aktiv")]
        public bool Aktiv { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="SensorReferences_CMU2MC", Namespace="")]
    public class SensorReferences_CMU2MC {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<BIReference_CMU2MC> _sensor;
        
        [System.Xml.Serialization.XmlElementAttribute("Sensor")]
        public System.Collections.ObjectModel.Collection<BIReference_CMU2MC> Sensor {
            get => this._sensor;
            private set => this._sensor = value;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SensorSpecified => this.Sensor.Count != 0;

        public SensorReferences_CMU2MC() {
            this._sensor = new System.Collections.ObjectModel.Collection<BIReference_CMU2MC>();
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="BIReference_CMU2MC", Namespace="")]
    public class BIReference_CMU2MC {
        
        private string _buffertyp_raw;
        
        [System.Xml.Serialization.XmlAttributeAttribute("BI")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public uint BIValue { get; set; }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool BIValueSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public uint? BI {
            get =>
                this.BIValueSpecified
                    ? (uint?)this.BIValue
                    : null;

            set {
                this.BIValue = value ?? default(uint);
                this.BIValueSpecified = value != null;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("BufferTyp")]
        public string BufferTyp_Raw {
            get => this._buffertyp_raw;
            set {
                this._buffertyp_raw = value;
                this.BufferTyp = qualelia.IoConfiguration.Xml.CMS.Utils.FromEnumAttribute<BufferType_CMU2MC>(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public BufferType_CMU2MC? BufferTyp { get; private set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="TCPIPChannelReferences_CMU2MC", Namespace="")]
    public class TCPIPChannelReferences_CMU2MC {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<BIReference_CMU2MC> _tCPIPKanal;
        
        [System.Xml.Serialization.XmlElementAttribute("TCPIPKanal")]
        public System.Collections.ObjectModel.Collection<BIReference_CMU2MC> TCPIPKanal {
            get => this._tCPIPKanal;
            private set => this._tCPIPKanal = value;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TCPIPKanalSpecified => this.TCPIPKanal.Count != 0;

        public TCPIPChannelReferences_CMU2MC() {
            this._tCPIPKanal = new System.Collections.ObjectModel.Collection<BIReference_CMU2MC>();
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="ProcessSignalReferences_CMU2MC", Namespace="")]
    public class ProcessSignalReferences_CMU2MC {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<BIReference_CMU2MC> _processSignal;
        
        [System.Xml.Serialization.XmlElementAttribute("ProcessSignal")]
        public System.Collections.ObjectModel.Collection<BIReference_CMU2MC> ProcessSignal {
            get => this._processSignal;
            private set => this._processSignal = value;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProcessSignalSpecified => this.ProcessSignal.Count != 0;

        public ProcessSignalReferences_CMU2MC() {
            this._processSignal = new System.Collections.ObjectModel.Collection<BIReference_CMU2MC>();
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="CMU_CMU2MC", Namespace="")]
    public class CMU_CMU2MC {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<Module_CMU2MC> _modul;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<TCPIPTelegram_CMU2MC> _tCPIPTelegramm;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<ProzessSignalModul_CMU2MC> _prozessSignalModul;
        
        [System.Xml.Serialization.XmlElementAttribute("Modul")]
        public System.Collections.ObjectModel.Collection<Module_CMU2MC> Modul {
            get => this._modul;
            private set => this._modul = value;
        }
        
        public CMU_CMU2MC() {
            this._modul = new System.Collections.ObjectModel.Collection<Module_CMU2MC>();
            this._tCPIPTelegramm = new System.Collections.ObjectModel.Collection<TCPIPTelegram_CMU2MC>();
            this._prozessSignalModul = new System.Collections.ObjectModel.Collection<ProzessSignalModul_CMU2MC>();
        }
        
        [System.Xml.Serialization.XmlElementAttribute("TCPIPTelegramm")]
        public System.Collections.ObjectModel.Collection<TCPIPTelegram_CMU2MC> TCPIPTelegramm {
            get => this._tCPIPTelegramm;
            private set => this._tCPIPTelegramm = value;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TCPIPTelegrammSpecified => this.TCPIPTelegramm.Count != 0;
        
        [System.Xml.Serialization.XmlElementAttribute("ProzessSignalModul")]
        public System.Collections.ObjectModel.Collection<ProzessSignalModul_CMU2MC> ProzessSignalModul {
            get => this._prozessSignalModul;
            private set => this._prozessSignalModul = value;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProzessSignalModulSpecified => this.ProzessSignalModul.Count != 0;
        
        [System.Xml.Serialization.XmlAttributeAttribute("Id")]
        public uint Id { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Name")]
        public string Name { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("MessbedingungZeitIntervall")]
        public uint MessbedingungZeitIntervall { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("MessbedingungsPruefungsTyp")]
        public uint MessbedingungsPruefungsTyp { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="Module_CMU2MC", Namespace="")]
    public class Module_CMU2MC {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<Channel_CMU2MC> _kanal;
        
        private string _buffertyp_raw;
        
        [System.Xml.Serialization.XmlElementAttribute("Kanal")]
        public System.Collections.ObjectModel.Collection<Channel_CMU2MC> Kanal {
            get => this._kanal;
            private set => this._kanal = value;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool KanalSpecified => this.Kanal.Count != 0;

        public Module_CMU2MC() {
            this._kanal = new System.Collections.ObjectModel.Collection<Channel_CMU2MC>();
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("SlotIndex")]
        public int SlotIndex { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Name")]
        public string Name { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("KanalAnzahl")]
        public uint KanalAnzahl { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("BufferTyp")]
        public string BufferTyp_Raw {
            get => this._buffertyp_raw;
            set {
                this._buffertyp_raw = value;
                this.BufferTyp = qualelia.IoConfiguration.Xml.CMS.Utils.FromEnumAttribute<BufferType_CMU2MC>(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public BufferType_CMU2MC? BufferTyp { get; private set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="Channel_CMU2MC", Namespace="")]
    public class Channel_CMU2MC {
        
        private string _buffertyp_raw;
        
        [System.Xml.Serialization.XmlElementAttribute("Sensor")]
        public Sensor_CMU2MC Sensor { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("BI")]
        public uint BI { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("BufferTyp")]
        public string BufferTyp_Raw {
            get => this._buffertyp_raw;
            set {
                this._buffertyp_raw = value;
                this.BufferTyp = qualelia.IoConfiguration.Xml.CMS.Utils.FromEnumAttribute<BufferType_CMU2MC>(value);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public BufferType_CMU2MC? BufferTyp { get; private set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="Sensor_CMU2MC", Namespace="")]
    public class Sensor_CMU2MC {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<MeasuringConditionParameter_CMU2MC> _messbedingungsParameter;
        
        [System.Xml.Serialization.XmlArrayAttribute("MessbedingungsParameter")]
        [System.Xml.Serialization.XmlArrayItemAttribute("MessbedingungParameter")]
        public System.Collections.ObjectModel.Collection<MeasuringConditionParameter_CMU2MC> MessbedingungsParameter {
            get => this._messbedingungsParameter;
            private set => this._messbedingungsParameter = value;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MessbedingungsParameterSpecified => this.MessbedingungsParameter.Count != 0;

        public Sensor_CMU2MC() {
            this._messbedingungsParameter = new System.Collections.ObjectModel.Collection<MeasuringConditionParameter_CMU2MC>();
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Name")]
        public string Name { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("SerienNr")]
        public string SerienNr { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="MeasuringConditionParameters_CMU2MC", Namespace="")]
    public class MeasuringConditionParameters_CMU2MC {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<MeasuringConditionParameter_CMU2MC> _messbedingungParameter;

        [System.Xml.Serialization.XmlElementAttribute("MessbedingungParameter")]
        public System.Collections.ObjectModel.Collection<MeasuringConditionParameter_CMU2MC> MessbedingungParameter {
            get => this._messbedingungParameter;
            private set => this._messbedingungParameter = value;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MessbedingungParameterSpecified => this.MessbedingungParameter.Count != 0;

        public MeasuringConditionParameters_CMU2MC() {
            this._messbedingungParameter = new System.Collections.ObjectModel.Collection<MeasuringConditionParameter_CMU2MC>();
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="MeasuringConditionParameter_CMU2MC", Namespace="")]
    public class MeasuringConditionParameter_CMU2MC {
        
        [System.Xml.Serialization.XmlAttributeAttribute("MessbedingungId")]
        public uint MessbedingungId {
            get => this.messbedingungIdField;
            set => this.messbedingungIdField = value;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("MaxWert")]
        public string MaxWert {
            get => this.maxWertField;
            set => this.maxWertField = value;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("MinWert")]
        public string MinWert {
            get => this.minWertField;
            set => this.minWertField = value;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("SDWert")]
        public string SDWert {
            get => this.sDWertField;
            set => this.sDWertField = value;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Pruefe")]
        public bool Pruefe {
            get => this.pruefeField;
            set => this.pruefeField = value;
        }

        private uint messbedingungIdField;
        
        private string maxWertField;
        
        private string minWertField;
        
        private string sDWertField;
        
        private bool pruefeField;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="TCPIPTelegram_CMU2MC", Namespace="")]
    public class TCPIPTelegram_CMU2MC {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<TCPIPChannel_CMU2MC> _tCPIPKanal;
        
        [System.Xml.Serialization.XmlElementAttribute("TCPIPKanal")]
        public System.Collections.ObjectModel.Collection<TCPIPChannel_CMU2MC> TCPIPKanal {
            get => this._tCPIPKanal;
            private set => this._tCPIPKanal = value;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TCPIPKanalSpecified => this.TCPIPKanal.Count != 0;

        public TCPIPTelegram_CMU2MC() {
            this._tCPIPKanal = new System.Collections.ObjectModel.Collection<TCPIPChannel_CMU2MC>();
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Name")]
        public string Name { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="TCPIPChannel_CMU2MC", Namespace="")]
    public class TCPIPChannel_CMU2MC {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<MeasuringConditionParameter_CMU2MC> _messbedingungsParameter;
        
        [System.Xml.Serialization.XmlArrayAttribute("MessbedingungsParameter")]
        [System.Xml.Serialization.XmlArrayItemAttribute("MessbedingungParameter")]
        public System.Collections.ObjectModel.Collection<MeasuringConditionParameter_CMU2MC> MessbedingungsParameter {
            get => this._messbedingungsParameter;
            private set => this._messbedingungsParameter = value;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MessbedingungsParameterSpecified => this.MessbedingungsParameter.Count != 0;

        public TCPIPChannel_CMU2MC() {
            this._messbedingungsParameter = new System.Collections.ObjectModel.Collection<MeasuringConditionParameter_CMU2MC>();
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("BI")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public uint BIValue { get; set; }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool BIValueSpecified { get; set; }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public uint? BI {
            get => this.BIValueSpecified ? (uint?)this.BIValue : null;

            set {
                this.BIValue = value ?? default(uint);
                this.BIValueSpecified = value != null;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="ProzessSignalModul_CMU2MC", Namespace="")]
    public class ProzessSignalModul_CMU2MC {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<ProzessSignal_CMU2MC> _prozessSignal;
        
        [System.Xml.Serialization.XmlElementAttribute("ProzessSignal")]
        public System.Collections.ObjectModel.Collection<ProzessSignal_CMU2MC> ProzessSignal {
            get => this._prozessSignal;
            private set => this._prozessSignal = value;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProzessSignalSpecified => this.ProzessSignal.Count != 0;

        public ProzessSignalModul_CMU2MC() {
            this._prozessSignal = new System.Collections.ObjectModel.Collection<ProzessSignal_CMU2MC>();
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("Name")]
        public string Name { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="ProzessSignal_CMU2MC", Namespace="")]
    public class ProzessSignal_CMU2MC {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<MeasuringConditionParameter_CMU2MC> _messbedingungsParameter;
        
        [System.Xml.Serialization.XmlArrayAttribute("MessbedingungsParameter")]
        [System.Xml.Serialization.XmlArrayItemAttribute("MessbedingungParameter")]
        public System.Collections.ObjectModel.Collection<MeasuringConditionParameter_CMU2MC> MessbedingungsParameter {
            get => this._messbedingungsParameter;
            private set => this._messbedingungsParameter = value;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MessbedingungsParameterSpecified => this.MessbedingungsParameter.Count != 0;

        public ProzessSignal_CMU2MC() {
            this._messbedingungsParameter = new System.Collections.ObjectModel.Collection<MeasuringConditionParameter_CMU2MC>();
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("BI")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public uint BIValue { get; set; }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool BIValueSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public uint? BI {
            get =>
                this.BIValueSpecified
                    ? (uint?)this.BIValue
                    : null;

            set {
                this.BIValue = value ?? default(uint);
                this.BIValueSpecified = value != null;
            }
        }
    }

    internal class Utils {
        // Parse enum value based on its XmlEnumAttribute text instead of the actual enum name.
        public static T? FromEnumAttribute<T>(string description)
            where T : struct, System.Enum {
            var name = description;

            foreach (var m in typeof(T).GetMembers()) {
                if (Attribute.GetCustomAttribute(m, typeof(XmlEnumAttribute), false)
                    is XmlEnumAttribute a) {
                    if (a.Name.Equals(name)) {
                        name = m.Name;
                        break;
                    }
                }
            }

            return Enum.TryParse(name, out T v) ? v : (T?)null;
        }
    }
}
