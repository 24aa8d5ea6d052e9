/*
 * Keeps the editor's controls consistent with each other and, on confirmation, writes the edited
 * entry into the Main.PKM stream. Preset handlers fill the IV boxes from a chosen type. The EV
 * handlers hold the six EVs to a 510 total. The PP handlers derive each move's PP from Main.PPList
 * and its PP-up count. Species, PID and EV changes call CalculateStats, since the shown stats
 * depend on them. State is shared through form fields (PID, Pokemon, EVs, Ribbons,
 * IVs_Egg_Ability) and static fields on Main that pass values to and from other forms;
 * button_OK_Click writes every field from position 0 in a fixed order and then closes the form.
 */
using System;
using System.Windows.Forms;

namespace Pokesav_Advance
{
    public partial class PokemonEditor : Form
    {
        /// <summary>
        /// Fills all six IV boxes with a fixed pattern for the chosen type, so picking a type
        /// overwrites any IVs the user typed.
        /// </summary>
        private void comboBox_HiddenPower_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While DoWork is false the selection change leaves every IV control untouched.
            if (DoWork)
            {
                // Decides only whether Speed gets the 30/31 pair or the lowered 2/3 pair; the
                // other five IVs ignore the nature.
                bool NatureLowersSpeed = false;

                // The Speed IV drops from 30/31 to 2/3 only when the nature (PID % 25) is 2, 7, 17
                // or 22, the natures that lower Speed. The low two bits stay the same (30 and 2
                // both end in 10, 31 and 3 both end in 11), so the hidden power outcome does not
                // change.
                switch (PID % 25)
                {
                    case 2:
                    case 7:
                    case 17:
                    case 22:
                        NatureLowersSpeed = true;
                        break;
                }

                // The cases differ only in which IVs are odd (31 or 3) and which are even (30 or
                // 2). Text that matches no case exactly, including a different letter case, leaves
                // the IVs as they are.
                switch (comboBox_HiddenPower.Text)
                {
                    // Example: Fighting makes only Defense odd; with a Speed-lowering nature such
                    // as PID % 25 == 7, Speed becomes 2 instead of 30.
                    case "Fighting":
                        numericUpDown_HPIV.Value = 30;
                        numericUpDown_AtkIV.Value = 30;
                        numericUpDown_DefIV.Value = 31;
                        numericUpDown_SpAIV.Value = 30;
                        numericUpDown_SpDIV.Value = 30;
                        // Speed's value is chosen last, from the nature flag worked out before the
                        // switch.
                        if (NatureLowersSpeed == true)
                        { numericUpDown_SpeIV.Value = 2; }
                        else { numericUpDown_SpeIV.Value = 30; }
                        break;

                    case "Flying":
                        numericUpDown_HPIV.Value = 30;
                        numericUpDown_AtkIV.Value = 30;
                        numericUpDown_DefIV.Value = 30;
                        numericUpDown_SpAIV.Value = 30;
                        numericUpDown_SpDIV.Value = 30;
                        if (NatureLowersSpeed == true)
                        { numericUpDown_SpeIV.Value = 3; }
                        else { numericUpDown_SpeIV.Value = 31; }
                        break;

                    case "Poison":
                        numericUpDown_HPIV.Value = 31;
                        numericUpDown_AtkIV.Value = 31;
                        numericUpDown_DefIV.Value = 30;
                        numericUpDown_SpAIV.Value = 30;
                        numericUpDown_SpDIV.Value = 30;
                        if (NatureLowersSpeed == true)
                        { numericUpDown_SpeIV.Value = 3; }
                        else { numericUpDown_SpeIV.Value = 31; }
                        break;

                    case "Ground":
                        numericUpDown_HPIV.Value = 31;
                        numericUpDown_AtkIV.Value = 31;
                        numericUpDown_DefIV.Value = 31;
                        numericUpDown_SpAIV.Value = 30;
                        numericUpDown_SpDIV.Value = 30;
                        if (NatureLowersSpeed == true)
                        { numericUpDown_SpeIV.Value = 3; }
                        else { numericUpDown_SpeIV.Value = 31; }
                        break;

                    case "Rock":
                        numericUpDown_HPIV.Value = 31;
                        numericUpDown_AtkIV.Value = 31;
                        numericUpDown_DefIV.Value = 30;
                        numericUpDown_SpAIV.Value = 31;
                        numericUpDown_SpDIV.Value = 30;
                        if (NatureLowersSpeed == true)
                        { numericUpDown_SpeIV.Value = 2; }
                        else { numericUpDown_SpeIV.Value = 30; }
                        break;

                    case "Bug":
                        numericUpDown_HPIV.Value = 31;
                        numericUpDown_AtkIV.Value = 30;
                        numericUpDown_DefIV.Value = 30;
                        numericUpDown_SpAIV.Value = 31;
                        numericUpDown_SpDIV.Value = 30;
                        if (NatureLowersSpeed == true)
                        { numericUpDown_SpeIV.Value = 3; }
                        else { numericUpDown_SpeIV.Value = 31; }
                        break;

                    case "Ghost":
                        numericUpDown_HPIV.Value = 31;
                        numericUpDown_AtkIV.Value = 30;
                        numericUpDown_DefIV.Value = 31;
                        numericUpDown_SpAIV.Value = 31;
                        numericUpDown_SpDIV.Value = 30;
                        if (NatureLowersSpeed == true)
                        { numericUpDown_SpeIV.Value = 3; }
                        else { numericUpDown_SpeIV.Value = 31; }
                        break;

                    case "Steel":
                        numericUpDown_HPIV.Value = 31;
                        numericUpDown_AtkIV.Value = 31;
                        numericUpDown_DefIV.Value = 31;
                        numericUpDown_SpAIV.Value = 31;
                        numericUpDown_SpDIV.Value = 30;
                        if (NatureLowersSpeed == true)
                        { numericUpDown_SpeIV.Value = 3; }
                        else { numericUpDown_SpeIV.Value = 31; }
                        break;

                    case "Fire":
                        numericUpDown_HPIV.Value = 31;
                        numericUpDown_AtkIV.Value = 30;
                        numericUpDown_DefIV.Value = 31;
                        numericUpDown_SpAIV.Value = 30;
                        numericUpDown_SpDIV.Value = 31;
                        if (NatureLowersSpeed == true)
                        { numericUpDown_SpeIV.Value = 2; }
                        else { numericUpDown_SpeIV.Value = 30; }
                        break;

                    case "Water":
                        numericUpDown_HPIV.Value = 31;
                        numericUpDown_AtkIV.Value = 30;
                        numericUpDown_DefIV.Value = 30;
                        numericUpDown_SpAIV.Value = 30;
                        numericUpDown_SpDIV.Value = 31;
                        if (NatureLowersSpeed == true)
                        { numericUpDown_SpeIV.Value = 3; }
                        else { numericUpDown_SpeIV.Value = 31; }
                        break;

                    case "Grass":
                        numericUpDown_HPIV.Value = 31;
                        numericUpDown_AtkIV.Value = 30;
                        numericUpDown_DefIV.Value = 31;
                        numericUpDown_SpAIV.Value = 30;
                        numericUpDown_SpDIV.Value = 31;
                        if (NatureLowersSpeed == true)
                        { numericUpDown_SpeIV.Value = 3; }
                        else { numericUpDown_SpeIV.Value = 31; }
                        break;

                    case "Electric":
                        numericUpDown_HPIV.Value = 31;
                        numericUpDown_AtkIV.Value = 31;
                        numericUpDown_DefIV.Value = 31;
                        numericUpDown_SpAIV.Value = 30;
                        numericUpDown_SpDIV.Value = 31;
                        if (NatureLowersSpeed == true)
                        { numericUpDown_SpeIV.Value = 3; }
                        else { numericUpDown_SpeIV.Value = 31; }
                        break;

                    case "Psychic":
                        numericUpDown_HPIV.Value = 31;
                        numericUpDown_AtkIV.Value = 30;
                        numericUpDown_DefIV.Value = 31;
                        numericUpDown_SpAIV.Value = 31;
                        numericUpDown_SpDIV.Value = 31;
                        if (NatureLowersSpeed == true)
                        { numericUpDown_SpeIV.Value = 2; }
                        else { numericUpDown_SpeIV.Value = 30; }
                        break;

                    case "Ice":
                        numericUpDown_HPIV.Value = 31;
                        numericUpDown_AtkIV.Value = 30;
                        numericUpDown_DefIV.Value = 30;
                        numericUpDown_SpAIV.Value = 31;
                        numericUpDown_SpDIV.Value = 31;
                        if (NatureLowersSpeed == true)
                        { numericUpDown_SpeIV.Value = 3; }
                        else { numericUpDown_SpeIV.Value = 31; }
                        break;

                    case "Dragon":
                        numericUpDown_HPIV.Value = 31;
                        numericUpDown_AtkIV.Value = 30;
                        numericUpDown_DefIV.Value = 31;
                        numericUpDown_SpAIV.Value = 31;
                        numericUpDown_SpDIV.Value = 31;
                        if (NatureLowersSpeed == true)
                        { numericUpDown_SpeIV.Value = 3; }
                        else { numericUpDown_SpeIV.Value = 31; }
                        break;

                    // Dark makes every IV odd, so five boxes reach the maximum 31 and Speed gets
                    // 31, or 3 under a Speed-lowering nature.
                    case "Dark":
                        numericUpDown_HPIV.Value = 31;
                        numericUpDown_AtkIV.Value = 31;
                        numericUpDown_DefIV.Value = 31;
                        numericUpDown_SpAIV.Value = 31;
                        numericUpDown_SpDIV.Value = 31;
                        if (NatureLowersSpeed == true)
                        { numericUpDown_SpeIV.Value = 3; }
                        else { numericUpDown_SpeIV.Value = 31; }
                        break;

                }
            }
        }

        /// <summary>
        /// Recomputes the EV total into the EVs field after HP changes. If the total passes 510,
        /// the excess comes off HP itself. Example: the other five sum to 500 and HP is set to 30,
        /// so the total is 530 and HP drops by 20 to 10. That assignment raises ValueChanged again,
        /// the total is now 510, no clamp applies, and CalculateStats runs for both passes.
        /// </summary>
        private void numericUpDown_HPEV_ValueChanged(object sender, EventArgs e)
        {
            //Sum the EVs
            EVs = (uint)numericUpDown_HPEV.Value;
            EVs += (uint)numericUpDown_AtkEV.Value;
            EVs += (uint)numericUpDown_DefEV.Value;
            EVs += (uint)numericUpDown_SpAEV.Value;
            EVs += (uint)numericUpDown_SpDEV.Value;
            EVs += (uint)numericUpDown_SpeEV.Value;
            //Check if they are over the limit
            if (EVs > 510) { numericUpDown_HPEV.Value -= EVs - 510; }
            //Recalculate stats
            CalculateStats();
        }

        /// <summary>
        /// Same summing and clamping as the HP handler, but any excess over 510 is taken from
        /// Attack, the box just edited.
        /// </summary>
        private void numericUpDown_AtkEV_ValueChanged(object sender, EventArgs e)
        {
            //Sum the EVs
            EVs = (uint)numericUpDown_HPEV.Value;
            EVs += (uint)numericUpDown_AtkEV.Value;
            EVs += (uint)numericUpDown_DefEV.Value;
            EVs += (uint)numericUpDown_SpAEV.Value;
            EVs += (uint)numericUpDown_SpDEV.Value;
            EVs += (uint)numericUpDown_SpeEV.Value;
            //Check if they are over the limit
            if (EVs > 510) { numericUpDown_AtkEV.Value -= EVs - 510; }
            //Recalculate stats
            CalculateStats();
        }

        /// <summary>
        /// Same as the HP handler; the excess over 510 comes off Defense.
        /// </summary>
        private void numericUpDown_DefEV_ValueChanged(object sender, EventArgs e)
        {
            //Sum the EVs
            EVs = (uint)numericUpDown_HPEV.Value;
            EVs += (uint)numericUpDown_AtkEV.Value;
            EVs += (uint)numericUpDown_DefEV.Value;
            EVs += (uint)numericUpDown_SpAEV.Value;
            EVs += (uint)numericUpDown_SpDEV.Value;
            EVs += (uint)numericUpDown_SpeEV.Value;
            //Check if they are over the limit
            if (EVs > 510) { numericUpDown_DefEV.Value -= EVs - 510; }
            //Recalculate stats
            CalculateStats();
        }

        /// <summary>
        /// Same as the HP handler; the excess over 510 comes off Special Attack.
        /// </summary>
        private void numericUpDown_SpAEV_ValueChanged(object sender, EventArgs e)
        {
            //Sum the EVs
            EVs = (uint)numericUpDown_HPEV.Value;
            EVs += (uint)numericUpDown_AtkEV.Value;
            EVs += (uint)numericUpDown_DefEV.Value;
            EVs += (uint)numericUpDown_SpAEV.Value;
            EVs += (uint)numericUpDown_SpDEV.Value;
            EVs += (uint)numericUpDown_SpeEV.Value;
            //Check if they are over the limit
            if (EVs > 510) { numericUpDown_SpAEV.Value -= EVs - 510; }
            //Recalculate stats
            CalculateStats();
        }

        /// <summary>
        /// Same as the HP handler; the excess over 510 comes off Special Defense.
        /// </summary>
        private void numericUpDown_SpDEV_ValueChanged(object sender, EventArgs e)
        {
            //Sum the EVs
            EVs = (uint)numericUpDown_HPEV.Value;
            EVs += (uint)numericUpDown_AtkEV.Value;
            EVs += (uint)numericUpDown_DefEV.Value;
            EVs += (uint)numericUpDown_SpAEV.Value;
            EVs += (uint)numericUpDown_SpDEV.Value;
            EVs += (uint)numericUpDown_SpeEV.Value;
            //Check if they are over the limit
            if (EVs > 510) { numericUpDown_SpDEV.Value -= EVs - 510; }
            //Recalculate stats
            CalculateStats();
        }

        /// <summary>
        /// Same as the HP handler; the excess over 510 comes off Speed.
        /// </summary>
        private void numericUpDown_SpeEV_ValueChanged(object sender, EventArgs e)
        {
            //Sum the EVs
            EVs = (uint)numericUpDown_HPEV.Value;
            EVs += (uint)numericUpDown_AtkEV.Value;
            EVs += (uint)numericUpDown_DefEV.Value;
            EVs += (uint)numericUpDown_SpAEV.Value;
            EVs += (uint)numericUpDown_SpDEV.Value;
            EVs += (uint)numericUpDown_SpeEV.Value;
            //Check if they are over the limit
            if (EVs > 510) { numericUpDown_SpeEV.Value -= EVs - 510; }
            //Recalculate stats
            CalculateStats();
        }

        /// <summary>
        /// Spreads a random 510-point EV budget over the six stats in chunks of up to 50 points
        /// each. Each stat is capped at 255, and the per-stat handlers keep the total at 510.
        /// </summary>
        private void button_RandomEV_Click(object sender, EventArgs e)
        {
            //Set everything to 0
            numericUpDown_HPEV.Value = 0;
            // Each zeroing assignment that changes a value fires that box's ValueChanged handler,
            // so stats are recalculated several times before any random values go in.
            numericUpDown_AtkEV.Value = 0;
            numericUpDown_DefEV.Value = 0;
            numericUpDown_SpAEV.Value = 0;
            numericUpDown_SpDEV.Value = 0;
            numericUpDown_SpeEV.Value = 0;

            //Pick out random values

            Random r = new Random();
            // Sum counts the points this loop tried to add, not the form's total. A clamp by a
            // ValueChanged handler can leave the boxes summing to less than Sum.
            uint Sum = 0;

            //If you're wondering why this is a do-while loop, it's because the game allows you to squeeze more EVs
            //in if some of them are already maxed. This switch statement replicates this functionality.

            do
            {

                // Next(0, 6) returns 0 through 5, one value per EV box in the order HP, Atk, Def,
                // SpA, SpD, Spe.
                switch (r.Next(0, 6))
                {
                    case 0:
                        // Next(0, 51) gives 0 to 50. A draw that would push this stat past 255 is
                        // cut to the room left. Example: current 230 and draw 40 gives 25, so the
                        // box ends at 255.
                        uint HP = (uint)r.Next(0, 51);
                        if (255 - numericUpDown_HPEV.Value < HP)
                        { HP = (uint)(255 - numericUpDown_HPEV.Value); }
                        // Raising the box fires its ValueChanged handler. If the form total passes
                        // 510 there, that handler lowers this box, and since Sum is then above 510
                        // the loop ends.
                        numericUpDown_HPEV.Value += HP;
                        Sum += HP;
                        break;
                    case 1:
                        uint Atk = (uint)r.Next(0, 51);
                        if (255 - numericUpDown_AtkEV.Value < Atk)
                        { Atk = (uint)(255 - numericUpDown_AtkEV.Value); }
                        numericUpDown_AtkEV.Value += Atk;
                        Sum += Atk;
                        break;
                    case 2:
                        uint Def = (uint)r.Next(0, 51);
                        if (255 - numericUpDown_DefEV.Value < Def)
                        { Def = (uint)(255 - numericUpDown_DefEV.Value); }
                        numericUpDown_DefEV.Value += Def;
                        Sum += Def;
                        break;
                    case 3:
                        uint SpA = (uint)r.Next(0, 51);
                        if (255 - numericUpDown_SpAEV.Value < SpA)
                        { SpA = (uint)(255 - numericUpDown_SpAEV.Value); }
                        numericUpDown_SpAEV.Value += SpA;
                        Sum += SpA;
                        break;
                    case 4:
                        uint SpD = (uint)r.Next(0, 51);
                        if (255 - numericUpDown_SpDEV.Value < SpD)
                        { SpD = (uint)(255 - numericUpDown_SpDEV.Value); }
                        numericUpDown_SpDEV.Value += SpD;
                        Sum += SpD;
                        break;
                    case 5:
                        uint Spe = (uint)r.Next(0, 51);
                        if (255 - numericUpDown_SpeEV.Value < Spe)
                        { Spe = (uint)(255 - numericUpDown_SpeEV.Value); }
                        numericUpDown_SpeEV.Value += Spe;
                        Sum += Spe;
                        break;
                }


            } while (Sum < 510);

        }

        /// <summary>
        /// Next(0, 32) yields 0 to 31 for each IV independently, so the result ignores any type
        /// preset or nature.
        /// </summary>
        private void button_RandomIV_Click(object sender, EventArgs e)
        {
            Random r = new Random();

            numericUpDown_HPIV.Value = r.Next(0, 32);
            numericUpDown_AtkIV.Value = r.Next(0, 32);
            numericUpDown_DefIV.Value = r.Next(0, 32);
            numericUpDown_SpAIV.Value = r.Next(0, 32);
            numericUpDown_SpDIV.Value = r.Next(0, 32);
            numericUpDown_SpeIV.Value = r.Next(0, 32);
        }

        private void numericUpDown_PPUp1_ValueChanged(object sender, EventArgs e)
        {
            // PP is the move's base PP from Main.PPList, raised by 20% per PP-up and truncated by
            // the uint cast. Example: base 35 with 3 PP-ups gives 35 × 1.6 = 56.
            numericUpDown_PP1.Value = (uint)(Main.PPList[comboBox_Move1.SelectedIndex] * (1 + 0.2 * (uint)numericUpDown_PPUp1.Value));
        }

        private void numericUpDown_PPUp2_ValueChanged(object sender, EventArgs e)
        {
            numericUpDown_PP2.Value = (uint)(Main.PPList[comboBox_Move2.SelectedIndex] * (1 + 0.2 * (uint)numericUpDown_PPUp2.Value));
        }

        private void numericUpDown_PPUp3_ValueChanged(object sender, EventArgs e)
        {
            numericUpDown_PP3.Value = (uint)(Main.PPList[comboBox_Move3.SelectedIndex] * (1 + 0.2 * (uint)numericUpDown_PPUp3.Value));
        }

        private void numericUpDown_PPUp4_ValueChanged(object sender, EventArgs e)
        {
            numericUpDown_PP4.Value = (uint)(Main.PPList[comboBox_Move4.SelectedIndex] * (1 + 0.2 * (uint)numericUpDown_PPUp4.Value));
        }

        /// <summary>
        /// Changing the move recomputes its PP with the same formula, so the PP box follows the new
        /// move's base value and the current PP-up count. The move's list index is also the ID that
        /// button_OK_Click writes.
        /// </summary>
        private void comboBox_Move1_SelectedIndexChanged(object sender, EventArgs e)
        {
            numericUpDown_PP1.Value = (uint)(Main.PPList[comboBox_Move1.SelectedIndex] * (1 + 0.2 * (uint)numericUpDown_PPUp1.Value));
        }

        private void comboBox_Move2_SelectedIndexChanged(object sender, EventArgs e)
        {
            numericUpDown_PP2.Value = (uint)(Main.PPList[comboBox_Move2.SelectedIndex] * (1 + 0.2 * (uint)numericUpDown_PPUp2.Value));
        }

        private void comboBox_Move3_SelectedIndexChanged(object sender, EventArgs e)
        {
            numericUpDown_PP3.Value = (uint)(Main.PPList[comboBox_Move3.SelectedIndex] * (1 + 0.2 * (uint)numericUpDown_PPUp3.Value));
        }

        private void comboBox_Move4_SelectedIndexChanged(object sender, EventArgs e)
        {
            numericUpDown_PP4.Value = (uint)(Main.PPList[comboBox_Move4.SelectedIndex] * (1 + 0.2 * (uint)numericUpDown_PPUp4.Value));
        }

        /// <summary>
        /// Opens PID_Gen as a modal dialog and exchanges values with it only through static fields
        /// on Main.
        /// </summary>
        private void button_PID_Click(object sender, EventArgs e)
        {
            // Both Main fields must be set before ShowDialog so the dialog starts from the current
            // PID and species.
            Main.PIDGen = PID;
            Main.PokemonID = Pokemon;

            Form PIDGen = new PID_Gen();

            PIDGen.ShowDialog();
            PIDGen.Dispose();

            // ShowDialog blocks until the dialog closes, so Main.PIDGen holds the dialog's final
            // PID by this point, or the unchanged value if the dialog never changed it.
            PID = Main.PIDGen;

            // The button's caption shows the PID in decimal.
            button_PID.Text = Convert.ToString(PID);
            // The nature may have changed with the PID.
            CalculateStats();
        }

        /// <summary>
        /// The species ID is the combo's list index. Stats are recalculated before the ability list
        /// is rebuilt for the new species.
        /// </summary>
        private void comboBox_Pokemon_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Get the species
            Pokemon = (uint)comboBox_Pokemon.SelectedIndex;

            //Recalculate stats
            CalculateStats();

            //Set up abilities

            comboBox_Ability.Items.Clear();
            // The first ability is added for every species, via Main.Ability1List mapping species
            // to an index in Main.AbilityList.
            comboBox_Ability.Items.Add(Main.AbilityList[Main.Ability1List[Pokemon]]);
            // A zero in Main.Ability2List means the species has no second ability, so the combo is
            // disabled and only the first entry is offered.
            if (Main.Ability2List[Pokemon] != 0)
            {
                comboBox_Ability.Enabled = true;
                comboBox_Ability.Items.Add(Main.AbilityList[Main.Ability2List[Pokemon]]);
                // Bit 31 of IVs_Egg_Ability (0 or 1) picks the ability. It is read from the stored
                // word, not from what was selected before the species changed.
                comboBox_Ability.SelectedIndex = (int)((IVs_Egg_Ability & 0x80000000u) >> 31);
            }
            else
            {
                // With one entry, index 0 is the only valid selection.
                comboBox_Ability.Enabled = false;
                comboBox_Ability.SelectedIndex = 0;
            }

        }

        /// <summary>
        /// Serializes every control into Main.PKM from position 0, with multi-byte values in
        /// little-endian order, then closes the form. Byte offsets after the nickname depend on the
        /// lengths of Nickname_ and Main.Name_.
        /// </summary>
        private void button_OK_Click(object sender, EventArgs e)
        {
            // Writing starts at the record's first byte; every later offset follows from the
            // sequence of writes and skips.
            Main.PKM.Position = 0;
            // Each byte is extracted by subtracting the value with its low bits shifted out. x -
            // (x >> 8 << 8) equals x & 0xFF, so the four writes put PID bytes 0 to 3 in order.
            Main.PKM.WriteByte((byte)(PID - (PID >> 8 << 8)));
            Main.PKM.WriteByte((byte)((PID - (PID >> 16 << 16)) >> 8));
            Main.PKM.WriteByte((byte)((PID >> 16) - (PID >> 16 >> 8 << 8)));
            Main.PKM.WriteByte((byte)(PID >> 24));
            // TID and SID are written as two bytes each, low byte first.
            Main.PKM.WriteByte((byte)((uint)numericUpDown_TID.Value - ((uint)numericUpDown_TID.Value >> 8 << 8)));
            Main.PKM.WriteByte((byte)((uint)numericUpDown_TID.Value >> 8));
            Main.PKM.WriteByte((byte)((uint)numericUpDown_SID.Value - ((uint)numericUpDown_SID.Value >> 8 << 8)));
            Main.PKM.WriteByte((byte)((uint)numericUpDown_SID.Value >> 8));
            // For an egg the first four bytes of Nickname_ are replaced by a fixed sequence. This
            // changes the field itself, so it persists if the form is used again.
            if (checkBox_Egg.Checked)
            {
                Nickname_[0] = 0x60;
                Nickname_[1] = 0x6F;
                Nickname_[2] = 0x8B;
                Nickname_[3] = 0xFF;
            }
            // All of Nickname_ is written, so its length sets where the following fields land.
            for (int c = 0; c < Nickname_.Length; c++)
            {
                Main.PKM.WriteByte(Nickname_[c]);
            }
            // An egg gets two fixed bytes here in place of the language index and the other value.
            if (checkBox_Egg.Checked)
            {
                Main.PKM.WriteByte(1);
                Main.PKM.WriteByte(6);
            }
            else
            {
                Main.PKM.WriteByte((byte)comboBox_Language.SelectedIndex);
                Main.PKM.WriteByte(2);
            }
            // Main.Name_ is copied byte for byte after the two language-related bytes.
            for (int c = 0; c < Main.Name_.Length; c++)
            {
                Main.PKM.WriteByte(Main.Name_[c]);
            }
            // These five single-byte skips move Position without writing, so the bytes already in
            // the stream at those offsets are kept.
            Main.PKM.Position += 1;
            Main.PKM.Position += 1;
            Main.PKM.Position += 1;
            Main.PKM.Position += 1;
            Main.PKM.Position += 1;
            // Species ID as two little-endian bytes. Example: 0x0115 writes 0x15 then 0x01.
            Main.PKM.WriteByte((byte)(Pokemon - (Pokemon >> 8 << 8)));
            Main.PKM.WriteByte((byte)(Pokemon >> 8));
            // The held item is stored as its list index, two bytes, low first.
            Main.PKM.WriteByte((byte)(comboBox_Item.SelectedIndex - (comboBox_Item.SelectedIndex >> 8 << 8)));
            Main.PKM.WriteByte((byte)(comboBox_Item.SelectedIndex >> 8));
            // Experience as four little-endian bytes, using the same subtract-the-shifted-part
            // extraction as the PID.
            Main.PKM.WriteByte((byte)((uint)numericUpDown_Experience.Value - ((uint)numericUpDown_Experience.Value >> 8 << 8)));
            Main.PKM.WriteByte((byte)(((uint)numericUpDown_Experience.Value - ((uint)numericUpDown_Experience.Value >> 16 << 16)) >> 8));
            Main.PKM.WriteByte((byte)(((uint)numericUpDown_Experience.Value >> 16) - ((uint)numericUpDown_Experience.Value >> 16 >> 8 << 8)));
            Main.PKM.WriteByte((byte)((uint)numericUpDown_Experience.Value >> 24));
            // Packs four PP-up counts into one byte, two bits each, move 1 lowest. Example: 3, 0,
            // 1, 2 gives 3 + 0 + 16 + 128 = 147. Each count has to fit in 0–3 or it spills into
            // the next move's bits.
            PPUps = (uint)numericUpDown_PPUp1.Value;
            PPUps += (uint)numericUpDown_PPUp2.Value << 2;
            PPUps += (uint)numericUpDown_PPUp3.Value << 4;
            PPUps += (uint)numericUpDown_PPUp4.Value << 6;
            Main.PKM.WriteByte((byte)PPUps);
            Main.PKM.WriteByte((byte)numericUpDown_Friendship.Value);
            // Two bytes are skipped and keep their existing content.
            Main.PKM.Position += 1;
            Main.PKM.Position += 1;
            // Each move is stored as its combo index, two bytes, low first.
            Main.PKM.WriteByte((byte)(comboBox_Move1.SelectedIndex - (comboBox_Move1.SelectedIndex >> 8 << 8)));
            Main.PKM.WriteByte((byte)(comboBox_Move1.SelectedIndex >> 8));
            Main.PKM.WriteByte((byte)(comboBox_Move2.SelectedIndex - (comboBox_Move2.SelectedIndex >> 8 << 8)));
            Main.PKM.WriteByte((byte)(comboBox_Move2.SelectedIndex >> 8));
            Main.PKM.WriteByte((byte)(comboBox_Move3.SelectedIndex - (comboBox_Move3.SelectedIndex >> 8 << 8)));
            Main.PKM.WriteByte((byte)(comboBox_Move3.SelectedIndex >> 8));
            Main.PKM.WriteByte((byte)(comboBox_Move4.SelectedIndex - (comboBox_Move4.SelectedIndex >> 8 << 8)));
            Main.PKM.WriteByte((byte)(comboBox_Move4.SelectedIndex >> 8));
            // Current PP per move, one byte each, so values above 255 keep only the low byte.
            Main.PKM.WriteByte((byte)numericUpDown_PP1.Value);
            Main.PKM.WriteByte((byte)numericUpDown_PP2.Value);
            Main.PKM.WriteByte((byte)numericUpDown_PP3.Value);
            Main.PKM.WriteByte((byte)numericUpDown_PP4.Value);
            // EVs are written in the order HP, Atk, Def, Speed, SpA, SpD, which differs from the
            // form's HP, Atk, Def, SpA, SpD, Spe order.
            Main.PKM.WriteByte((byte)numericUpDown_HPEV.Value);
            Main.PKM.WriteByte((byte)numericUpDown_AtkEV.Value);
            Main.PKM.WriteByte((byte)numericUpDown_DefEV.Value);
            Main.PKM.WriteByte((byte)numericUpDown_SpeEV.Value);
            Main.PKM.WriteByte((byte)numericUpDown_SpAEV.Value);
            Main.PKM.WriteByte((byte)numericUpDown_SpDEV.Value);
            // Six contest values, one byte each, in the order Cool, Beauty, Cute, Smart, Tough,
            // Feel.
            Main.PKM.WriteByte((byte)numericUpDown_Cool.Value);
            Main.PKM.WriteByte((byte)numericUpDown_Beauty.Value);
            Main.PKM.WriteByte((byte)numericUpDown_Cute.Value);
            Main.PKM.WriteByte((byte)numericUpDown_Smart.Value);
            Main.PKM.WriteByte((byte)numericUpDown_Tough.Value);
            Main.PKM.WriteByte((byte)numericUpDown_Feel.Value);
            // Pokérus and the met-location index follow as single bytes.
            Main.PKM.WriteByte((byte)numericUpDown_PKRS.Value);
            Main.PKM.WriteByte((byte)comboBox_Met.SelectedIndex);
            // Builds a 16-bit word: level met in bits 0–6, game index from bit 7, ball index from
            // bit 11, and bit 15 (32768) set for a female trainer. Example: level 5, game 3, ball
            // 4, female gives 5 + 384 + 8192 + 32768 = 0xA185, written as 0x85 then 0xA1.
            LevelMet_Hometown_Ball_OTGender = (uint)numericUpDown_LevelMet.Value;
            LevelMet_Hometown_Ball_OTGender += (uint)(comboBox_Game.SelectedIndex << 7);
            LevelMet_Hometown_Ball_OTGender += (uint)(comboBox_Ball.SelectedIndex << 11);
            if (radioButton_Female.Checked)
            { LevelMet_Hometown_Ball_OTGender += 32768; }
            Main.PKM.WriteByte((byte)(LevelMet_Hometown_Ball_OTGender - (LevelMet_Hometown_Ball_OTGender >> 8 << 8)));
            Main.PKM.WriteByte((byte)(LevelMet_Hometown_Ball_OTGender >> 8));
            // Six 5-bit IVs are packed at bits 0, 5, 10, 15, 20 and 25 in the order HP, Atk, Def,
            // Speed, SpA, SpD. The + is a plain OR because the fields do not overlap. Example: all
            // 31 gives 0x3FFFFFFF.
            IVs_Egg_Ability = (uint)numericUpDown_HPIV.Value;
            IVs_Egg_Ability += (uint)numericUpDown_AtkIV.Value << 5;
            IVs_Egg_Ability += (uint)numericUpDown_DefIV.Value << 10;
            IVs_Egg_Ability += (uint)numericUpDown_SpeIV.Value << 15;
            IVs_Egg_Ability += (uint)numericUpDown_SpAIV.Value << 20;
            IVs_Egg_Ability += (uint)numericUpDown_SpDIV.Value << 25;
            // Bit 30 marks an egg. The word is rebuilt from scratch above, so an unchecked box
            // leaves it clear.
            if (checkBox_Egg.Checked)
            { IVs_Egg_Ability += 1u << 30; }
            // Bit 31 records that the second ability is selected.
            // comboBox_Pokemon_SelectedIndexChanged reads the same bit back. Example: all IVs 31
            // with ability 2 gives 0xBFFFFFFF.
            if (comboBox_Ability.SelectedIndex == 1)
            { IVs_Egg_Ability += 1u << 31; }
            // The IV/egg/ability word is written low byte first, four bytes.
            Main.PKM.WriteByte((byte)(IVs_Egg_Ability - (IVs_Egg_Ability >> 8 << 8)));
            Main.PKM.WriteByte((byte)((IVs_Egg_Ability - (IVs_Egg_Ability >> 16 << 16)) >> 8));
            Main.PKM.WriteByte((byte)((IVs_Egg_Ability - (IVs_Egg_Ability >> 24 << 24)) >> 16));
            Main.PKM.WriteByte((byte)(IVs_Egg_Ability >> 24));
            // Ribbons is written as held, including bit 31, which the fateful-encounter checkbox
            // maintains.
            Main.PKM.WriteByte((byte)(Ribbons - (Ribbons >> 8 << 8)));
            Main.PKM.WriteByte((byte)((Ribbons - (Ribbons >> 16 << 16)) >> 8));
            Main.PKM.WriteByte((byte)((Ribbons - (Ribbons >> 24 << 24)) >> 16));
            Main.PKM.WriteByte((byte)(Ribbons >> 24));
            // Close runs only after the last byte is written, so the record in Main.PKM is
            // complete when the form goes away.
            Close();
        }

        /// <summary>
        /// Makes bit 31 of Ribbons match the checkbox. It adds or subtracts 1u &lt;&lt; 31 only
        /// when the bit differs, so a repeated event cannot add the bit twice and carry out of the
        /// word.
        /// </summary>
        private void checkBox_Fateful_Encounter_CheckedChanged(object sender, EventArgs e)
        {
            // The bit is tested by masking and comparing with the mask itself. Example: Ribbons
            // 0x80000001 has the bit set, so an unchecked box subtracts it to give 0x00000001.
            if ((Ribbons & (1u << 31)) == 1u << 31)
            {
                if (!checkBox_Fateful_Encounter.Checked)
                { Ribbons -= 1u << 31; }
            }
            else
            {
                if (checkBox_Fateful_Encounter.Checked)
                { Ribbons += 1u << 31; }
            }
        }

        /// <summary>
        /// The chosen language index goes straight to the static Main.PokemonLanguage, where other
        /// forms can read it without waiting for OK.
        /// </summary>
        private void comboBox_Language_SelectedIndexChanged(object sender, EventArgs e)
        {
            Main.PokemonLanguage = (uint)comboBox_Language.SelectedIndex;
        }

        /// <summary>
        /// The designer's components container is released only when disposing is true, meaning a
        /// call from Dispose() rather than from finalization. The base Form cleanup always runs
        /// afterward.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
