// Stands in for the COM library LCITargetComm (PLC target communication), with only the members
// that the LCITargetCommDriver plug-in (logiVis.LvSrvPlugin) calls. A PLC's variables are kept in memory, one store
// per connect target: SetValue stores the value, GetValue returns it, a variable never written
// reads as null (the plug-in then shows bad quality). Connect attaches the target's store,
// Disconnect detaches it; reads and writes while disconnected throw.
using System;
using System.Collections.Generic;

namespace LCITargetComm {
    public class LCIResourceCommunication {
        private static readonly Dictionary<string, Dictionary<string, object>> sTargets = new Dictionary<string, Dictionary<string, object>>();

        /// <summary>The connected target's variables; null while disconnected.</summary>
        protected Dictionary<string, object> mStore = null;

        public void Connect(string pTarget) {
            lock (sTargets) {
                if (!sTargets.TryGetValue(pTarget, out mStore)) sTargets[pTarget] = mStore = new Dictionary<string, object>();
            }
        }

        public void Disconnect() {
            mStore = null;
        }
    }

    public class LCIResourceCommunication3 : LCIResourceCommunication {
        public object GetValue(string pName) {
            Dictionary<string, object> lStore = ConnectedStore();
            object lValue;
            lock (lStore) lStore.TryGetValue(pName, out lValue);
            return lValue;
        }

        public void SetValue(string pName, object pValue) {
            Dictionary<string, object> lStore = ConnectedStore();
            lock (lStore) lStore[pName] = pValue;
        }

        private Dictionary<string, object> ConnectedStore() {
            Dictionary<string, object> lStore = mStore;
            if (lStore == null) throw new InvalidOperationException("Not connected.");
            return lStore;
        }
    }
}
