/*
 * Drives PokemonEditor over Helpers.Pikachu, a decrypted 80-byte record. It checks the controls
 * the editor fills, the bytes it writes to Main.PKM on OK, and its use of the Name and PID_Gen
 * dialogs. Controls and handlers are reached by their field and method names, so renaming them
 * breaks these tests. Static fields such as Main.PKM, Main.PokemonLanguage and PokemonEditor.nick
 * persist between tests, so each test builds a fresh editor.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Pokesav_Advance;
using Xunit;
using static SaveEditor.Tests.Helpers;

namespace SaveEditor.Tests
{
    public class EditorTests
    {
        /// <summary>
        /// These are names after the control prefix. Their order matches the expected values in
        /// Load_shows_every_field_of_the_record.
        /// </summary>
        private static readonly string[] Numbers = { "TID", "SID", "Experience", "Level", "PPUp1", "PPUp2", "PPUp3", "PPUp4", "Friendship", "PP1", "PP2", "PP3", "PP4", "HPEV", "AtkEV", "DefEV", "SpeEV", "SpAEV", "SpDEV", "Cool", "Beauty", "Cute", "Smart", "Tough", "Feel", "PKRS", "LevelMet", "HPIV", "AtkIV", "DefIV", "SpeIV", "SpAIV", "SpDIV" };
        private static readonly string[] Combos = { "Language", "Pokemon", "Item", "Move1", "Move2", "Move3", "Move4", "Met", "Game", "Ball" };

        [Fact]
        public void Load_shows_every_field_of_the_record()
        {
            using (PokemonEditor editor = Editor(Hex(Pikachu)))
            {
                // 305420221 is 0x123457BD. 305420221 % 25 = 21, the Gentle nature the stat test
                // relies on, and % 24 = 13, the EGMA order used in MainTests.
                Assert.Equal("305420221", Get<Button>(editor, "button_PID").Text);
                Assert.Equal("PIKACHU", Get<Button>(editor, "button_Nickname").Text);
                Assert.Equal("ASH", Get<Button>(editor, "button_Name").Text);
                // The EVs read HP 10, Atk 20, Def 30, Spe 40, SpA 50 and SpD 60.
                Assert.Equal(new decimal[] { 12345, 54321, 1000, 10, 0, 1, 2, 3, 70, 30, 48, 42, 48, 10, 20, 30, 40, 50, 60, 1, 2, 3, 4, 5, 6, 0, 5, 31, 20, 15, 10, 25, 5 }, Numbers.Select(n => Value(editor, n)));
                Assert.Equal(new[] { 2, 25, 0, 84, 45, 39, 98, 16, 3, 4 }, Combos.Select(c => Get<ComboBox>(editor, "comboBox_" + c).SelectedIndex));
                Assert.True(Get<RadioButton>(editor, "radioButton_Female").Checked);
                Assert.False(Get<CheckBox>(editor, "checkBox_Egg").Checked);
                Assert.True(Get<CheckBox>(editor, "checkBox_Fateful_Encounter").Checked);
                Assert.Equal("STATIC", Get<ComboBox>(editor, "comboBox_Ability").Text);
            }
        }

        [Fact]
        public void OK_writes_every_field_back_in_the_same_layout_and_an_egg_gets_the_egg_name()
        {
            byte[] record = Hex(Pikachu);
            using (PokemonEditor editor = Editor(record))
            {
                Get<Button>(editor, "button_OK").PerformClick();
                // With nothing changed, OK must write back the exact bytes it loaded. This is what
                // lets button_Edit_Click skip re-encryption.
                Assert.Equal(record, Main.PKM.ToArray());
            }
            using (PokemonEditor editor = Editor(record))
            {
                Get<CheckBox>(editor, "checkBox_Egg").Checked = true;
                Click(editor, "button_OK_Click");
                // Marking it an egg is expected to put four name bytes at offset 8, set bytes 18
                // and 19 to 1 and 6, and set bit 0x40 of byte 75. Every other byte must stay as
                // loaded.
                new byte[] { 0x60, 0x6F, 0x8B, 0xFF }.CopyTo(record, 8);
                record[18] = 1;
                record[19] = 6;
                record[75] |= 0x40;
                Assert.Equal(record, Main.PKM.ToArray());
            }
        }

        [Fact]
        public void Stats_follow_base_stats_IVs_EVs_level_and_nature()
        {
            using (PokemonEditor editor = Editor(Hex(Pikachu)))
            {
                // Level 10, Gentle: Def lowered, SpD raised.
                Assert.Equal(new decimal[] { 30, 18, 11, 18, 16, 25 }, new[] { "HP", "Atk", "Def", "SpA", "SpD", "Spe" }.Select(s => Value(editor, s)));
                // 8000 is 20 cubed, the level 20 start for group 0.
                Set(editor, "Experience", 8000);
                Assert.Equal(new decimal[] { 50, 32, 18, 32, 27, 45 }, new[] { "HP", "Atk", "Def", "SpA", "SpD", "Spe" }.Select(s => Value(editor, s)));
            }
        }

        [Fact]
        public void Experience_and_level_are_kept_in_step_and_capped_by_the_growth_group()
        {
            using (PokemonEditor editor = Editor(Hex(Pikachu)))
            {
                // In group 0, level 20 starts at 20³ = 8000, one point less falls to level 19, and
                // anything above 100³ = 1000000 is lowered to it.
                Set(editor, "Level", 20);
                Assert.Equal(8000, Value(editor, "Experience"));
                Set(editor, "Experience", 7999);
                Assert.Equal(19, Value(editor, "Level"));
                Set(editor, "Experience", 1500000);
                Assert.Equal(1000000, Value(editor, "Experience"));
                Assert.Equal(100, Value(editor, "Level"));
            }
        }

        [Fact]
        public void Growth_groups_give_the_games_experience()
        {
            // The games' own table, at the levels where a group's rule changes.
            var table = new[] { (0u, 100u, 1000000u), (1u, 1u, 1u), (1u, 2u, 15u), (1u, 50u, 125000u), (1u, 51u, 131324u), (1u, 68u, 257834u), (1u, 69u, 267406u), (1u, 98u, 583539u), (1u, 99u, 591882u), (1u, 100u, 600000u), (2u, 15u, 1957u), (2u, 16u, 2457u), (2u, 36u, 46656u), (2u, 37u, 50653u), (2u, 100u, 1640000u), (3u, 2u, 9u), (3u, 100u, 1059860u), (4u, 7u, 274u), (5u, 100u, 1250000u) };
            // Each row checks the exact start, the inverse, and that one point less gives the
            // level below. Level 1 is the exception, since nothing lies below it.
            foreach (var (group, level, exp) in table)
            {
                Assert.Equal(exp, PKM.LvlToExp(level, group));
                Assert.Equal(level, PKM.ExpToLvl(exp, group));
                // For group 1 at level 51: 131324 is its own start, and 131323 falls under it, so
                // the result is 50.
                Assert.Equal(level == 1 ? 1u : level - 1, PKM.ExpToLvl(exp - 1, group));
            }
            // Exp 0 is below every start, yet the search stops at level 1.
            Assert.Equal(1u, PKM.ExpToLvl(0, 3));
        }

        [Fact]
        public void Hidden_power_is_shown_from_the_IVs_and_a_type_sets_the_IVs()
        {
            using (PokemonEditor editor = Editor(Hex(Pikachu)))
            {
                ComboBox type = Get<ComboBox>(editor, "comboBox_HiddenPower");
                Assert.Equal("Psychic", type.Text);
                Assert.Equal("Hidden Power: 38", Get<Label>(editor, "label_HiddenPower").Text);
                // Index 8 is Fire. Choosing it is expected to rewrite the IVs to the 31 and 30
                // pattern below, and the label then shows power 70.
                type.SelectedIndex = 8;
                Assert.Equal(new decimal[] { 31, 30, 31, 30, 31, 30 }, new[] { "HPIV", "AtkIV", "DefIV", "SpAIV", "SpDIV", "SpeIV" }.Select(s => Value(editor, s)));
                Assert.Equal("Fire", type.Text);
                Assert.Equal("Hidden Power: 70", Get<Label>(editor, "label_HiddenPower").Text);
            }
            // A nature that lowers Speed (Brave, PID 2) keeps the Speed IV low.
            byte[] brave = Hex(Pikachu);
            // PID 2 gives 2 % 25 = 2, which is Brave in PID_Gen's list.
            brave[0] = 2; brave[1] = brave[2] = brave[3] = 0;
            using (PokemonEditor editor = Editor(brave))
            {
                Get<ComboBox>(editor, "comboBox_HiddenPower").SelectedIndex = 8;
                Assert.Equal(2, Value(editor, "SpeIV"));
            }
        }

        [Fact]
        public void Random_IVs_stay_within_0_to_31()
        {
            using (PokemonEditor editor = Editor(Hex(Pikachu)))
            {
                string[] ivs = { "HPIV", "AtkIV", "DefIV", "SpAIV", "SpDIV", "SpeIV" };
                decimal[] before = ivs.Select(s => Value(editor, s)).ToArray();
                Click(editor, "button_RandomIV_Click");
                decimal[] after = ivs.Select(s => Value(editor, s)).ToArray();
                Assert.NotEqual(before, after);
                Assert.All(after, iv => Assert.InRange(iv, 0, 31));
            }
        }

        [Fact]
        public void EVs_are_held_at_510_in_total()
        {
            string[] evs = { "HPEV", "AtkEV", "DefEV", "SpAEV", "SpDEV", "SpeEV" };
            using (PokemonEditor editor = Editor(Hex(Pikachu)))
            {
                // The starting EVs total 210. With Atk at 255, the others besides HP add to 255 +
                // 30 + 40 + 50 + 60 = 435, so HP is held at 510 − 435 = 75.
                Set(editor, "AtkEV", 255);
                Set(editor, "HPEV", 255);
                Assert.Equal(75, Value(editor, "HPEV"));
                Click(editor, "button_RandomEV_Click");
                // Random EVs must use the whole 510.
                Assert.Equal(510, evs.Sum(s => Value(editor, s)));
            }
        }

        [Fact]
        public void PP_follows_the_move_and_its_PP_ups()
        {
            using (PokemonEditor editor = Editor(Hex(Pikachu)))
            {
                // PP1 is expected to rise from 30 to 48 with three PP ups, and to follow the new
                // move's PP after a move change.
                Set(editor, "PPUp1", 3);
                Assert.Equal(48, Value(editor, "PP1"));
                Get<ComboBox>(editor, "comboBox_Move1").SelectedIndex = 25;
                Assert.Equal(8, Value(editor, "PP1"));
            }
        }

        [Fact]
        public void A_species_change_offers_its_abilities_and_gives_new_stats()
        {
            using (PokemonEditor editor = Editor(Hex(Pikachu)))
            {
                ComboBox ability = Get<ComboBox>(editor, "comboBox_Ability");
                // Pikachu's species offers one ability, so the box is disabled. Species 19 offers
                // two.
                Assert.False(ability.Enabled);
                Get<ComboBox>(editor, "comboBox_Pokemon").SelectedIndex = 19;
                Assert.Equal(new object[] { "RUN AWAY", "GUTS" }, ability.Items.Cast<object>());
                Assert.True(ability.Enabled);
                Assert.Equal(29, Value(editor, "HP"));
                ability.SelectedIndex = 1;
                Click(editor, "button_OK_Click");
                // The second ability is flagged by bit 0x80 of byte 75.
                Assert.Equal(0x80, Main.PKM.ToArray()[75] & 0x80);
            }
        }

        [Fact]
        public void The_Name_dialog_sets_the_nickname()
        {
            using (PokemonEditor editor = Editor(Hex(Pikachu)))
            {
                // The handling of the Name dialog is set up before the click that shows it.
                WhenShown<Name>(name => { name.Controls.OfType<TextBox>().Single().Text = "Sparky!"; name.Controls.OfType<Button>().Single().PerformClick(); });
                Click(editor, "button_Nickname_Click");
                // Seven characters become seven codes, and the last three of the ten bytes are
                // 0xFF. nick is expected back at false afterwards, so the next Name dialog edits
                // the OT name.
                Assert.Equal(new byte[] { 0xCD, 0xE4, 0xD5, 0xE6, 0xDF, 0xED, 0xAB, 0xFF, 0xFF, 0xFF }, PokemonEditor.Nickname_);
                Assert.Equal("Sparky!", Get<Button>(editor, "button_Nickname").Text);
                Assert.False(PokemonEditor.nick);
            }
        }

        [Fact]
        public void The_Name_dialog_sets_the_OT_name_and_leaves_out_what_the_games_cannot_write()
        {
            using (PokemonEditor editor = Editor(Hex(Pikachu)))
            {
                WhenShown<Name>(name => { name.Controls.OfType<TextBox>().Single().Text = "R{ed"; name.Controls.OfType<Button>().Single().PerformClick(); });
                Click(editor, "button_Name_Click");
                // '{' is not in CharTable, so it is skipped, and the three letters are followed by
                // four 0xFF.
                Assert.Equal(new byte[] { 0xCC, 0xD9, 0xD8, 0xFF, 0xFF, 0xFF, 0xFF }, Main.Name_);
                Assert.Equal("Red", Get<Button>(editor, "button_Name").Text);
            }
        }

        [Fact]
        public void Input_OT_takes_the_trainer_from_the_save()
        {
            using (PokemonEditor editor = Editor(Hex(Pikachu)))
            {
                byte[] block = new byte[0x1000];
                // The first fourteen bytes of this block 0 hold an OT name, zeros and two IDs. The
                // test expects RED, male, TID 12345 and SID 54321 to be read from them.
                new byte[] { 0xCC, 0xBF, 0xBE, 0xFF, 0, 0, 0, 0, 0, 0, 0x39, 0x30, 0x31, 0xD4 }.CopyTo(block, 0);
                // Main.Block_00 is static, so this replaces whatever an earlier test left there.
                Main.Block_00 = new MemoryStream(block);
                Click(editor, "button_InputOT_Click");
                Assert.Equal("RED", Get<Button>(editor, "button_Name").Text);
                Assert.True(Get<RadioButton>(editor, "radioButton_Male").Checked);
                Assert.Equal(new decimal[] { 12345, 54321 }, new[] { Value(editor, "TID"), Value(editor, "SID") });
            }
        }

        [Fact]
        public void PID_Gen_makes_a_PID_of_the_chosen_nature_for_the_editor()
        {
            using (PokemonEditor editor = Editor(Hex(Pikachu)))
            {
                WhenShown<PID_Gen>(dialog =>
                {
                    Assert.Equal("PID: PIKACHU", dialog.Text);
                    // Nature 3 is Adamant in PID_Gen's list.
                    Get<ComboBox>(dialog, "comboBox_Nature").SelectedIndex = 3;
                    Click(dialog, "button_Generate_Click");
                    Click(dialog, "button_OK_Click");
                });
                Click(editor, "button_PID_Click");
                uint pid = uint.Parse(Get<Button>(editor, "button_PID").Text);
                Assert.Equal(3u, pid % 25);
                // 0x123457BD is the record's own PID, so a different value shows that Generate
                // ran.
                Assert.NotEqual(0x123457BDu, pid);
                // Adamant: Atk raised, SpA lowered.
                Assert.Equal(new decimal[] { 19, 13, 16, 15 }, new[] { "Atk", "Def", "SpA", "SpD" }.Select(s => Value(editor, s)));
            }
        }

        [Fact]
        public void An_egg_shows_steps_and_fateful_encounter_and_language_are_kept()
        {
            using (PokemonEditor editor = Editor(Hex(Pikachu)))
            {
                Label label = Get<Label>(editor, "label_Egg_Friend");
                CheckBox egg = Get<CheckBox>(editor, "checkBox_Egg");
                egg.Checked = true;
                // Egg mode relabels the friendship box as Steps: and moves the label to x 24.
                // Clearing it restores Friendship: at x 3.
                Assert.Equal(new object[] { "Steps:", 24 }, new object[] { label.Text, label.Left });
                egg.Checked = false;
                Assert.Equal(new object[] { "Friendship:", 3 }, new object[] { label.Text, label.Left });
                Get<ComboBox>(editor, "comboBox_Language").SelectedIndex = 5;
                // The language reaches Main.PokemonLanguage as soon as it is chosen, before OK.
                Assert.Equal(5u, Main.PokemonLanguage);
                Get<CheckBox>(editor, "checkBox_Fateful_Encounter").Checked = false;
                Click(editor, "button_OK_Click");
                // Byte 18 is expected to hold the language and byte 79 the fateful encounter flag,
                // which unchecking clears to 0.
                Assert.Equal(new byte[] { 5, 0 }, new[] { Main.PKM.ToArray()[18], Main.PKM.ToArray()[79] });
            }
        }
    }
}
