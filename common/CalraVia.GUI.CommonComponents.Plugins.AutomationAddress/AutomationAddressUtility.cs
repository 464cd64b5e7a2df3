using System;
using System.Collections;
using CalraVia.GUI.CommonComponents.Plugins.Designer;
using CalraVia.GUI.Plugins.Common;

namespace CalraVia.GUI.CommonComponents.Plugins.AutomationAddress
{
    /// <summary>What the addressed actuator is; the dialog is titled by it.</summary>
    public enum AddressType
    {
        PointToPoint,
        Light,
        automation,
        Informative
    }

    /// <summary>
    /// Edits the Open "where" of an actuator: room A and point PL, written "AP" ("23": A 2, PL 3)
    /// or, for numbers over 9, "AAPP" ("0112": A 1, PL 12) when extended addresses are allowed.
    /// </summary>
    public class AutomationAddressUtility : PluginManagerBase
    {
        private readonly AddressType _type;
        private readonly bool _allowEmpty;
        private readonly bool _readOnly;
        private readonly bool _extended;

        public AutomationAddressUtility(string lang, bool textId, int logLevel, AddressType type, bool allowEmpty, bool readOnly, bool extended)
            : base(lang, textId, logLevel)
        {
            _type = type;
            _allowEmpty = allowEmpty;
            _readOnly = readOnly;
            _extended = extended;
        }

        protected override string Title
        {
            get { return _type.ToString(); }
        }

        /// <summary>"A 2 PL 3" for "23"; "" for no address.</summary>
        public override string GetDescription()
        {
            int[] where = Parse(FirstValue());
            return where == null ? FirstValue() : string.Format("A {0} PL {1}", where[0], where[1]);
        }

        protected override Func<ArrayList> Edit(PluginDialog dialog)
        {
            int[] where = Parse(FirstValue());
            NumericTextBox a = new NumericTextBox(0, _extended ? 10 : 9) { ReadOnly = _readOnly, Text = where == null ? string.Empty : where[0].ToString() };
            NumericTextBox pl = new NumericTextBox(1, _extended ? 15 : 9) { ReadOnly = _readOnly, Text = where == null ? string.Empty : where[1].ToString() };
            dialog.AddField("A", a);
            dialog.AddField("PL", pl);
            return delegate
            {
                int? room = a.Value, point = pl.Value;
                if (room == null && point == null && _allowEmpty) return new ArrayList { string.Empty };
                if (room == null || point == null) throw new ArgumentException("Enter A and PL.");
                return new ArrayList { room <= 9 && point <= 9 ? room + "" + point : room.Value.ToString("00") + point.Value.ToString("00") };
            };
        }

        /// <summary>A and PL of a where, or null if it is none.</summary>
        private static int[] Parse(string where)
        {
            int number;
            if ((where.Length != 2 && where.Length != 4) || !int.TryParse(where, out number)) return null;
            int half = where.Length / 2;
            return new[] { int.Parse(where.Substring(0, half)), int.Parse(where.Substring(half)) };
        }
    }
}
