using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Pokesav_Advance;
using Xunit;

// The forms share Main's static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SaveEditor.Tests
{
    static class Helpers
    {
        /// <summary>
        /// A Pikachu, decrypted: PID 0x123457BD (nature 21, Gentle), TID 12345, SID 54321,
        /// nickname PIKACHU, English, OT ASH, 1000 experience (level 10), PP ups 0, 1, 2, 3,
        /// friendship 70, THUNDERSHOCK, GROWL, TAIL WHIP, QUICK ATTACK with their full PP, EVs
        /// 10 to 60, contest 1 to 6, met at ROUTE 101 at level 5 in Emerald in a Poke Ball by a
        /// female OT, IVs HP 31, Atk 20, Def 15, Spe 10, SpA 25, SpD 5, fateful encounter; checksum
        /// 0xAC53.
        /// </summary>
        public const string Pikachu = "BD573412393031D4CAC3C5BBBDC2CFFFFFFF0202BBCDC2FFFFFFFF0053AC000019000000E8030000E446000054002D00270062001E302A300A141E28323C010203040506001085A19F3E950B00000080";

        public static byte[] Hex(string hex)
        {
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }

        public static T Get<T>(object form, string field)
        {
            return (T)form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        public static object Call(object form, string method, params object[] args)
        {
            return form.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
        }

        public static void Click(object form, string handler)
        {
            Call(form, handler, null, EventArgs.Empty);
        }

        public static decimal Value(Form form, string name)
        {
            return Get<NumericUpDown>(form, "numericUpDown_" + name).Value;
        }

        public static void Set(Form form, string name, decimal value)
        {
            Get<NumericUpDown>(form, "numericUpDown_" + name).Value = value;
        }

        /// <summary>
        /// Shows the editor on a record, as Main's Edit does; the test closes it.
        /// </summary>
        public static PokemonEditor Editor(byte[] record)
        {
            Main.PKM = new MemoryStream((byte[])record.Clone());
            PokemonEditor editor = new PokemonEditor();
            editor.Show();
            return editor;
        }

        /// <summary>
        /// Acts on the next dialog of type T once its modal loop runs.
        /// </summary>
        public static void WhenShown<T>(Action<T> act) where T : Form
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible);
                if (form != null)
                {
                    timer.Stop();
                    act(form);
                }
            };
            timer.Start();
        }
    }
}
