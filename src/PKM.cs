/*
 * Turns a level into the experience that level starts at for growth groups 0 to 5, and turns
 * experience back into a level. Any other group falls to the default, the level cubed. ExpToLvl
 * depends on LvlToExp rising with level.
 */
namespace Pokesav_Advance
{
    /// <summary>
    /// Experience and level of the six growth groups: 0 Medium Fast, 1 Erratic, 2 Fluctuating,
    /// 3 Medium Slow, 4 Fast, 5 Slow.
    /// </summary>
    public static class PKM
    {
        public static uint LvlToExp(uint level, uint group)
        {
            long n = level, n3 = n * n * n;
            // Levels 0 and 1 start at 1. Medium Slow's formula at level 1 would give 1 − 15 + 100
            // − 140 = −54.
            if (n <= 1)
                return 1;
            switch (group)
            {
                case 1:
                    // Multiplying before dividing keeps precision. For example, level 51 of the
                    // next rule gives 132651 × 99 / 100 = 131324.
                    if (n <= 50) return (uint)(n3 * (100 - n) / 50);
                    if (n <= 68) return (uint)(n3 * (150 - n) / 100);
                    if (n <= 98) return (uint)(n3 * ((1911 - 10 * n) / 3) / 500);
                    return (uint)(n3 * (160 - n) / 100);
                case 2:
                    // Level 15: (16 / 3 = 5) + 24 = 29, and 3375 × 29 / 50 = 1957.
                    if (n <= 15) return (uint)(n3 * ((n + 1) / 3 + 24) / 50);
                    if (n <= 36) return (uint)(n3 * (n + 14) / 50);
                    return (uint)(n3 * (n / 2 + 32) / 50);
                // Level 2: 48 / 5 = 9, then 9 − 60 + 200 − 140 = 9.
                case 3: return (uint)(6 * n3 / 5 - 15 * n * n + 100 * n - 140);
                case 4: return (uint)(4 * n3 / 5);
                case 5: return (uint)(5 * n3 / 4);
                default: return (uint)n3;
            }
        }

        public static uint ExpToLvl(uint exp, uint group)
        {
            uint level = 100;
            // Counts down from 100 to the first level whose start is within exp. More than the
            // level 100 amount still gives 100, and exp 0 gives 1.
            while (level > 1 && LvlToExp(level, group) > exp)
                level--;
            return level;
        }
    }
}
