// Shared pieces of the stand-in plug-ins: the driver reset menu, completed async results, and the rows
// (name, value) a device user interface shows for its source.
using System;
using System.Collections.Generic;
using System.Linq;
using PWApp;
using PWID.Classes;
using PWID.Enumerations;
using PWID.Interfaces;
using PWUtil5;

namespace QuaneVelPlugins
{
    internal static class clsPluginHelper
    {
        internal const string CRESET = "RESET";

        internal static IEnumerable<QuaneVelMenuItem> ResetMenu(QuaneVelEnumMenuTyp typ, string caption)
        {
            return typ == QuaneVelEnumMenuTyp.CatalogueAdmin
                ? new[] { new QuaneVelMenuItem(CRESET, caption, null, QuaneVelEnumUserinterfaceType.Default, CRESET) }
                : new QuaneVelMenuItem[0];
        }

        /// <summary>Names the window after the user interface it shows, as a plug-in's user interface does.</summary>
        internal static void SetCaption(IQuaneVelWindow window, string caption)
        {
            window.BeginSetCaption(clsGuid.GetGuid(false), caption, null, null);
        }

        /// <summary>The name of a device user interface.</summary>
        internal static string DeviceCaption(QuaneVelEnumUserinterfaceType uityp)
        {
            return uityp == QuaneVelEnumUserinterfaceType.Edit ? "Parameter" : uityp == QuaneVelEnumUserinterfaceType.DeviceDescription ? "Device description" : uityp.ToString();
        }

        internal static IAsyncResult Completed<T>(T result, AsyncCallback callback, object state)
        {
            var ar = new AsyncResult<T>(callback, state);
            ar.SetAsCompleted(result, true);
            return ar;
        }

        /// <summary>
        /// Rows of a project node (its description, then its values, which are editable) or of a
        /// catalogue entry (its description only).
        /// </summary>
        internal static List<KeyValuePair<string, string>> GetRows(IQuaneVelDescriptor source, out int readonlyrows)
        {
            var rows = new List<KeyValuePair<string, string>>();
            var entry = source as IQuaneVelCatalogueNode;
            if (source is clsProjectNode node)
            {
                rows.Add(Row("Tagname", node.Tagname));
                rows.Add(Row("Address", node.Address));
                rows.Add(Row("State", node.OnlineState.ToString()));
                entry = node.CatalogueObject;
            }

            rows.Add(Row("Device", entry.Name));
            rows.Add(Row("Vendor", entry.Vendor));
            rows.Add(Row("Version", entry.Version));
            rows.Add(Row("Required protocols", string.Join(", ", entry.RequiredProtocols.Select(p => p.Name))));
            rows.Add(Row("Supported protocols", string.Join(", ", entry.SupportedProtocols.Select(p => p.Name))));
            readonlyrows = rows.Count;
            if (source is clsProjectNode valuenode)
            {
                rows.AddRange(GetValues(valuenode));
            }

            return rows;
        }

        internal static List<KeyValuePair<string, string>> GetValues(clsProjectNode node)
        {
            lock (node.Values)
            {
                return node.Values.OrderBy(kv => kv.Key).ToList();
            }
        }

        private static KeyValuePair<string, string> Row(string key, string value)
        {
            return new KeyValuePair<string, string>(key, value ?? "");
        }
    }
}
