namespace qualelia.IoConfiguration.Xml.CMS {
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System;
    using System.ComponentModel;
    using System.Collections.ObjectModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("AnalysisConfiguration_CMU2AN", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("AnalyseKonfiguration", Namespace="")]
    public class AnalysisConfiguration_CMU2AN {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("HACInfo")]
        public HACInfo_CMU2AN HACInfo {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Kanal")]
        public Kanal_CMU2AN Kanal {
            get;
            set;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("HACInfo_CMU2AN", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class HACInfo_CMU2AN {
        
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
    [System.Xml.Serialization.XmlTypeAttribute("Kanal_CMU2AN", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Kanal_CMU2AN {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<VTrend_CMU2AN> _vTrend;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("VTrend")]
        public System.Collections.ObjectModel.Collection<VTrend_CMU2AN> VTrend {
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
        
        public Kanal_CMU2AN() {
            this._vTrend = new System.Collections.ObjectModel.Collection<VTrend_CMU2AN>();
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("BI")]
        public uint BI {
            get;
            set;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("VTrend_CMU2AN", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class VTrend_CMU2AN {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<SdMG_CMU2AN> _sdMG;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CMUB")]
        public CMUB_CMU2AN CMUB {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SdMG")]
        public System.Collections.ObjectModel.Collection<SdMG_CMU2AN> SdMG {
            get {
                return this._sdMG;
            }
            private set {
                this._sdMG = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SdMGSpecified {
            get { return SdMG.Count != 0; }
        }
        
        public VTrend_CMU2AN() {
            this._sdMG = new System.Collections.ObjectModel.Collection<SdMG_CMU2AN>();
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("Index")]
        public uint Index {
            get;
            set;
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
        [System.Xml.Serialization.XmlAttributeAttribute("Einheit")]
        public string Einheit {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("SiT")]
        public uint SiT {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("SdT")]
        public string SdT {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("Gw")]
        public string Gw {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("KorrBId")]
        public string KorrBId {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("KorrBI")]
        public string KorrBI {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("KorrPar1")]
        public string KorrPar1 {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("KorrPar2")]
        public string KorrPar2 {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("MBSBI")]
        public string MBSBI {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("RpmBI")]
        public string RpmBI {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("RpmKonst")]
        public string RpmKonst {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("StartSMGId")]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public uint StartSMGIdValue {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public bool StartSMGIdValueSpecified {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public uint? StartSMGId {
            get {
                if (this.StartSMGIdValueSpecified) {
                    return this.StartSMGIdValue;
                }
                else {
                    return ((uint?)(null));
                }
            }
            set {
                this.StartSMGIdValue = value.GetValueOrDefault();
                this.StartSMGIdValueSpecified = value.HasValue;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("EndSMGId")]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public uint EndSMGIdValue {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public bool EndSMGIdValueSpecified {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public uint? EndSMGId {
            get {
                if (this.EndSMGIdValueSpecified) {
                    return this.EndSMGIdValue;
                }
                else {
                    return ((uint?)(null));
                }
            }
            set {
                this.EndSMGIdValue = value.GetValueOrDefault();
                this.EndSMGIdValueSpecified = value.HasValue;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("CMUB_CMU2AN", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CMUB_CMU2AN {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<BP_CMU2AN> _bP;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("BP")]
        public System.Collections.ObjectModel.Collection<BP_CMU2AN> BP {
            get {
                return this._bP;
            }
            private set {
                this._bP = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BPSpecified {
            get { return BP.Count != 0; }
        }
        
        public CMUB_CMU2AN() {
            this._bP = new System.Collections.ObjectModel.Collection<BP_CMU2AN>();
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("Kz")]
        public string Kz {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("BId")]
        public uint BId {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("Mul")]
        public string Mul {
            get;
            set;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("BP_CMU2AN", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class BP_CMU2AN {
        
        private string _key_raw;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("Key")]
        public string Key_Raw {
            get {
                return this._key_raw;
            }
            set {
                this._key_raw = value;
                Key = Utils.FromEnumAttribute<Key_CMU2AN>(value);
            }
        }
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public Key_CMU2AN? Key { get; private set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("Arg")]
        public string Arg {
            get;
            set;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("SdMG_CMU2AN", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SdMG_CMU2AN {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<SdM_CMU2AN> _sdM;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CMUB")]
        public CMUB_CMU2AN CMUB {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SdM")]
        public System.Collections.ObjectModel.Collection<SdM_CMU2AN> SdM {
            get {
                return this._sdM;
            }
            private set {
                this._sdM = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SdMSpecified {
            get { return SdM.Count != 0; }
        }
        
        public SdMG_CMU2AN() {
            this._sdM = new System.Collections.ObjectModel.Collection<SdM_CMU2AN>();
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("Index")]
        public uint Index {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("SdMT")]
        public uint SdMT {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("StartSMId")]
        public uint StartSMId {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("Int")]
        public bool Int {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("EndSMId")]
        public uint EndSMId {
            get;
            set;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "3.0.1243.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("SdM_CMU2AN", Namespace="")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SdM_CMU2AN {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<CMUB_CMU2AN> _cMUB;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CMUB")]
        public System.Collections.ObjectModel.Collection<CMUB_CMU2AN> CMUB {
            get {
                return this._cMUB;
            }
            private set {
                this._cMUB = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CMUBSpecified {
            get { return CMUB.Count != 0; }
        }
        
        public SdM_CMU2AN() {
            this._cMUB = new System.Collections.ObjectModel.Collection<CMUB_CMU2AN>();
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("Index")]
        public uint Index {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("FTyp")]
        public uint FTyp {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("Vf")]
        public uint Vf {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("Sb")]
        public string Sb {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("FS")]
        public string FS {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("FE")]
        public string FE {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("DF")]
        public string DF {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("UeV")]
        public string UeV {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("SbDF")]
        public string SbDF {
            get;
            set;
        }
    }
}
