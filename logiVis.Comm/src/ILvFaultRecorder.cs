/*
 * Declares the contract through which connection plugins report faults, each a numeric code with a
 * timestamp and free arguments, and read them back as text, plus the numbered communication error
 * codes.
 */
using System;
using System.Globalization;
using vellaro.logiVis.Common;
using vellaro.logiVis.Model;

namespace vellaro.logiVis.Comm
{
    public interface ILvFaultRecorder
    {
        /// <summary>
        /// The params array carries fault details whose meaning depends on pCode; webSERVER passes
        /// tag names, types and raw values.
        /// </summary>
        void AddFault(LvSrvConnection pPlugin, Int32 pCode, DateTime pTimestamp, params object[] pParams);
        /// <summary>
        /// Returns the recorded faults rendered for the given culture.
        /// </summary>
        string[] GetFaults(CultureInfo pCulture);
    }

    public enum LvCommError
    {
        UnknownError = 1,
        ComponentLoadError = 2,
        ComponentLocationError = 3,
        ComponentInvalidError = 4,
        PluginMappingFileLoadError = 5,
        PluginInstantiationError = 6,
        PluginInitError = 7,
        PluginNotDefinedError = 8,
        PluginMappingInfoError = 9,
        PluginGeneralError = 10,
        PluginInitComInstError = 11,
        PluginInitCommDrvInitError = 12,
        PluginInitCommDrvConnectError = 13,
        PluginInitInitStringError = 14,
        PluginTerminationError = 15,
        PluginTagWriteError = 16,
        PluginMappingStringLoadError = 17,
    }
}
