// Stands in for the COM library LCCommunication (PLC communication driver), with only the members
// that the PlcVIEW plug-in (logiVis.LvSrvPlugin) calls. A PLC's variables are kept in memory, one store per connect
// target: a write stores the value, a read returns it with good quality, an item never written
// reads as bad quality. Connect attaches the target's store, Disconnect and Terminate detach it.
using System;
using System.Collections.Generic;

namespace LCCommunication {
    public enum LCQuality { LCQUALITY_BAD, LCQUALITY_GOOD }

    public enum LCError { LCERR_NOERROR, LCERR_READTIMEOUT, LCERR_RESULTFAIL }

    public class LCICommDriver {
        private static readonly Dictionary<string, Dictionary<string, object>> sTargets = new Dictionary<string, Dictionary<string, object>>();
        private bool mInitialized = false;
        private readonly LCIItemGroups mItemGroups;

        public LCICommDriver() {
            mItemGroups = new LCIItemGroups(this);
        }

        /// <summary>The connected target's variables; null while disconnected.</summary>
        internal Dictionary<string, object> Store { get; private set; }

        public LCIItemGroups ItemGroups {
            get { return mItemGroups; }
        }

        public void Initialize(string pLanguage) {
            mInitialized = true;
        }

        public void Connect(string pTarget) {
            if (!mInitialized) throw new InvalidOperationException("Driver not initialized.");
            lock (sTargets) {
                Dictionary<string, object> lStore;
                if (!sTargets.TryGetValue(pTarget, out lStore)) sTargets[pTarget] = lStore = new Dictionary<string, object>();
                Store = lStore;
            }
        }

        public void Disconnect() {
            Store = null;
        }

        public void Terminate() {
            Store = null;
            mInitialized = false;
        }
    }

    public class LCIItemGroups {
        private readonly LCICommDriver mDriver;
        private readonly List<LCIItemGroup> mGroups = new List<LCIItemGroup>();

        internal LCIItemGroups(LCICommDriver pDriver) {
            mDriver = pDriver;
        }

        public LCIItemGroup Add(string pName) {
            LCIItemGroup lGroup = new LCIItemGroup(mDriver);
            mGroups.Add(lGroup);
            return lGroup;
        }

        public void RemoveAll() {
            mGroups.Clear();
        }
    }

    public class LCIItemGroup {
        private readonly LCIItems mItems;

        internal LCIItemGroup(LCICommDriver pDriver) {
            mItems = new LCIItems(pDriver);
        }

        public LCIItems Items {
            get { return mItems; }
        }
    }

    public class LCIItems {
        private readonly LCICommDriver mDriver;
        private readonly List<LCIItem> mItems = new List<LCIItem>();

        internal LCIItems(LCICommDriver pDriver) {
            mDriver = pDriver;
        }

        public int Count {
            get { return mItems.Count; }
        }

        /// <summary>Indices start at 1, as in COM collections.</summary>
        public void Remove(int pIndex) {
            mItems.RemoveAt(pIndex - 1);
        }

        public LCIItem Item(string pName) {
            LCIItem lItem = mItems.Find(i => i.Name == pName);
            if (lItem == null) throw new ArgumentException("Unknown item: " + pName);
            return lItem;
        }

        public LCIItem AddItem(string pName) {
            LCIItem lItem = new LCIItem(mDriver, pName);
            mItems.Add(lItem);
            return lItem;
        }
    }

    public class LCIItem {
        private readonly LCICommDriver mDriver;

        internal LCIItem(LCICommDriver pDriver, string pName) {
            mDriver = pDriver;
            Name = pName;
        }

        internal string Name { get; private set; }

        public void WriteSync(object pValue) {
            Dictionary<string, object> lStore = mDriver.Store;
            if (lStore == null) throw new InvalidOperationException("Not connected.");
            lock (lStore) lStore[Name] = pValue;
        }

        public void ReadSync(ref object pValue, ref DateTime pTimestamp, ref LCQuality pQuality, ref LCError pError) {
            Dictionary<string, object> lStore = mDriver.Store;
            pTimestamp = DateTime.Now;
            pQuality = LCQuality.LCQUALITY_BAD;
            pError = LCError.LCERR_RESULTFAIL;
            if (lStore == null) return;
            pError = LCError.LCERR_NOERROR;
            lock (lStore) {
                if (lStore.TryGetValue(Name, out pValue)) pQuality = LCQuality.LCQUALITY_GOOD;
            }
        }
    }
}
