/*
 * Builds a two-slot save in memory and opens it through Main's private OpenSave. The tests check
 * slot choice, box listing, the decrypt, edit and encrypt round trip, and what Save writes to
 * disk. Encrypted and Friendship100 are fixed expected bytes, so they check Decrypt, Encrypt and
 * the substructure order against values computed apart from Main.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Pokesav_Advance;
using Xunit;
using static SaveEditor.Tests.Helpers;

namespace SaveEditor.Tests
{
    public class MainTests
    {
        /// <summary>
        /// Helpers.Pikachu as the games store it (PID % 24 = 13, EGMA), worked out by a script
        /// outside the program, and the same record with friendship 100.
        /// </summary>
        private const string Encrypted = "BD573412393031D4CAC3C5BBBDC2CFFFFFFF0202BBCDC2FFFFFFFF0053AC00008E731BEEB65B04C4876300C09D6705C66C6405C6602105C6847780671B5990CD84670546D06728C6A36767C69A572FF6";
        private const string Friendship100 = "BD573412393031D4CAC3C5BBBDC2CFFFFFFF0202BBCDC2FFFFFFFF0053CA00008E731BEEB65B04C4876300C09D6705C66C6405C6600305C6847780671B5990CD84670546D06728C6A36767C69A572FF6";

        // Box 2, slot 3: PC offset 4 + 32 * 80, within section 5.
        private const int Record = 4 + 32 * 80;

        /// <summary>
        /// A save whose slot B (save index 6, sections rotated by 7) holds the Pikachu in box 2,
        /// slot 3, and whose slot A (index 5 unless given) holds an empty PC.
        /// </summary>
        private static byte[] BuildSave(uint indexA = 5)
        {
            byte[] file = new byte[0x20000];
            foreach (var (slot, index, rotation) in new[] { (0, indexA, 3), (0xE000, 6u, 7) })
            {
                for (int i = 0; i < 14; i++)
                {
                    // Position i holds ID (i + rotation) % 14, so neither slot stores its sections
                    // in ID order and OpenSave has to use the IDs.
                    int id = (i + rotation) % 14, o = slot + i * 0x1000;
                    if (id == 0)
                        new byte[] { 0xCC, 0xBF, 0xBE, 0xFF }.CopyTo(file, o);
                    // Only slot B gets the record, so a test that lands on slot A sees an empty
                    // box.
                    if (id == 5 && slot != 0)
                        Hex(Encrypted).CopyTo(file, o + Record);
                    BitConverter.GetBytes((ushort)id).CopyTo(file, o + 0xFF4);
                    // The checksum covers only the data bytes. It is written after the record is
                    // placed, and the footer fields lie beyond 0xF80, so writing them later does
                    // not change it.
                    BitConverter.GetBytes(Checksum(file, o, id == 13 ? 0x7D0 : 0xF80)).CopyTo(file, o + 0xFF6);
                    BitConverter.GetBytes(0x08012025).CopyTo(file, o + 0xFF8);
                    BitConverter.GetBytes(index).CopyTo(file, o + 0xFFC);
                }
            }
            return file;
        }

        private static ushort Checksum(byte[] file, int o, int size)
        {
            uint sum = 0;
            for (int j = 0; j < size; j += 4)
                sum += BitConverter.ToUInt32(file, o + j);
            // The cast keeps the low 16 bits, which is the same result as Main adding the high
            // half to the low half.
            return (ushort)((sum >> 16) + sum);
        }

        private static Main Open(byte[] file, string path)
        {
            File.WriteAllBytes(path, file);
            Main main = new Main();
            // OpenSave is private and is reached by its name.
            Call(main, "OpenSave", path);
            return main;
        }

        private static void Edit(Main main, Action<PokemonEditor> act)
        {
            // The editor closes without OK unless act clicks it, so only act decides whether the
            // slot changes.
            WhenShown<PokemonEditor>(editor => { act(editor); editor.Close(); });
            Click(main, "button_Edit_Click");
        }

        [Fact]
        public void Open_reads_the_current_slot_and_lists_the_chosen_box()
        {
            using (Main main = Open(BuildSave(), Path.GetTempFileName()))
            {
                ListBox slots = Get<ListBox>(main, "listBox_Slots");
                // Box 1 of slot B is empty, so species 0 is listed.
                Assert.Equal("3: ??????????", slots.Items[2]);
                Get<NumericUpDown>(main, "numericUpDown_Box").Value = 2;
                Assert.Equal(30, slots.Items.Count);
                Assert.Equal(new[] { "2: ??????????", "3: PIKACHU" }, slots.Items.Cast<string>().Skip(1).Take(2));
                Main.Block_00.Position = 0;
                Assert.Equal(0xCC, Main.Block_00.ReadByte());
                Assert.Equal(0x1000, Main.Block_00.Length);
            }
            // With slot A's index 7 above slot B's 6, slot A is chosen, and its box 2 is empty.
            using (Main main = Open(BuildSave(7), Path.GetTempFileName()))
            {
                Get<NumericUpDown>(main, "numericUpDown_Box").Value = 2;
                Assert.Equal("3: ??????????", Get<ListBox>(main, "listBox_Slots").Items[2]);
            }
        }

        [Fact]
        public void The_game_picks_Deoxys_base_stats()
        {
            using (Main main = new Main())
            {
                // Version is static, so it is set back to 0 at the end for the other tests.
                Get<ComboBox>(main, "comboBox_Version").SelectedIndex = 1;
                Assert.Equal(1, Main.Version);
                byte[] deoxys = Hex(Helpers.Pikachu);
                deoxys[32] = 410 & 0xFF;
                deoxys[33] = 410 >> 8;
                using (PokemonEditor editor = Editor(deoxys))
                {
                    // Attack forme at level 9 (Slow): (20 + 360 + 5) * 9 / 100 + 5 = 39.
                    Assert.Equal(39, Value(editor, "Atk"));
                }
                Get<ComboBox>(main, "comboBox_Version").SelectedIndex = 0;
            }
        }

        [Fact]
        public void Edit_decrypts_the_slot_and_encrypts_it_back_after_OK()
        {
            using (Main main = Open(BuildSave(), Path.GetTempFileName()))
            {
                Get<NumericUpDown>(main, "numericUpDown_Box").Value = 2;
                Get<ListBox>(main, "listBox_Slots").SelectedIndex = 2;
                byte[] seen = null;
                Edit(main, editor => seen = Main.PKM.ToArray());
                Assert.Equal(Hex(Helpers.Pikachu), seen);
                // Closing without OK must not re-encrypt, so PC keeps the stored bytes.
                Assert.Equal(Hex(Encrypted), Get<byte[]>(main, "PC").Skip(Record).Take(80));
                Edit(main, editor => { Set(editor, "Friendship", 100); Click(editor, "button_OK_Click"); });
                Assert.Equal(Hex(Friendship100), Get<byte[]>(main, "PC").Skip(Record).Take(80));
            }
        }

        [Fact]
        public void Save_writes_the_box_back_with_new_section_checksums()
        {
            string path = Path.GetTempFileName();
            byte[] file = BuildSave();
            using (Main main = Open(file, path))
            {
                Get<NumericUpDown>(main, "numericUpDown_Box").Value = 2;
                Get<ListBox>(main, "listBox_Slots").SelectedIndex = 2;
                Edit(main, editor => { Set(editor, "Friendship", 100); Click(editor, "button_OK_Click"); });
                Click(main, "button_Save_Click");
            }
            // Section 5 of slot B is its sixth section: (i + 7) % 14 = 5.
            int section = 0xE000 + 12 * 0x1000;
            Hex(Friendship100).CopyTo(file, section + Record);
            BitConverter.GetBytes(Checksum(file, section, 0xF80)).CopyTo(file, section + 0xFF6);
            // Every other byte, including the checksums of the other sections, must come out as
            // built.
            Assert.Equal(file, File.ReadAllBytes(path));
        }

        [Fact]
        public void A_file_too_short_or_without_a_valid_slot_is_refused()
        {
            // One file is a byte short of 0x1C000, and the other is full size with no signature in
            // either slot.
            foreach (byte[] file in new[] { BuildSave().Take(0x1BFFF).ToArray(), new byte[0x20000] })
            {
                WhenShown<Form>(box => box.Close());
                using (Main main = Open(file, Path.GetTempFileName()))
                {
                    // A refused file leaves the list empty and Edit disabled, so none of Main's
                    // editing can be reached.
                    Assert.Empty(Get<ListBox>(main, "listBox_Slots").Items);
                    Assert.False(Get<Button>(main, "button_Edit").Enabled);
                }
            }
        }
    }
}
