/*
 * Turns block, layer and mission data into sprite name strings by joining fixed base names from
 * static lookup tables with suffixes taken from a piece's colour, detail type or remaining life.
 * GetBlockName and GetLayerName name pieces on the board. GetMissionName sends a mission entry to
 * GetBlockMissionName or GetLayerMissionName, which mostly put a fixed suffix such as "m" or "0"
 * where the board name has the life count. Every method is static and shares only the
 * dictionaries, so calls need no order. A type branch that no method handles comes back as
 * string.Empty, while a value that reaches a dictionary lookup without a matching key throws
 * KeyNotFoundException.
 */
using System.Collections.Generic;

/// <summary>
/// Holds only public static members, so every caller shares the same tables and any change to an
/// entry affects all later lookups.
/// </summary>
public class BlockSpriteName
{
    /// <summary>
    /// Keyed by plain strings with the default comparer, so lookups are exact and case-sensitive.
    /// The collection initializer calls Add, so a repeated key in any of these tables would throw
    /// when the type is first initialised.
    /// </summary>
    public static Dictionary<string, string> itemSpriteName = new Dictionary<string, string>()
    {
        { "heart", "heart_s" },
        { "gemcoin", "img_coin01" },
        { "booster_colrow", "fire_rocket" },
        { "booster_bomb", "tntbombB" },
        { "booster_pop", "crystal_cube" },

        { "item_drill", "hammer" },
        { "item_col", "magicarrow_col" },
        { "item_row", "magicarrow_row" },
        { "item_pop", "compas" },
        { "item_brush", "brush" },
    };

    /// <summary>
    /// Base sprite name for each of the seven colours, RANDOM included. Plain blocks, cascade
    /// blocks, POTION blockers and every GetStateName(BlockItem, ...) result start from this value,
    /// so a colour missing here makes those paths throw KeyNotFoundException.
    /// </summary>
    public static Dictionary<BlockColor, string> blockColorName = new Dictionary<BlockColor, string>()
    {
        { BlockColor.RANDOM, "block_gray" },
        { BlockColor.BLUE, "block_blue" },
        { BlockColor.RED, "block_red" },
        { BlockColor.PINK, "block_purple" },
        { BlockColor.YELLOW, "block_yellow" },
        { BlockColor.GREEN, "block_green" },
        { BlockColor.ORANGE, "block_orange" },
    };

    /// <summary>
    /// One-letter colour code with the same seven keys as blockColorName, appended as a suffix; for
    /// example BLUE gives "b", so an EXTENDCOLROW item of colour BLUE becomes "cube_b". Keep the
    /// keys of both tables in step, since the same blockColor value is looked up in each.
    /// </summary>
    public static Dictionary<BlockColor, string> blockStateName = new Dictionary<BlockColor, string>()
    {
        { BlockColor.RANDOM, "w" },
        { BlockColor.BLUE, "b" },
        { BlockColor.RED, "r" },
        { BlockColor.PINK, "p" },
        { BlockColor.YELLOW, "y" },
        { BlockColor.GREEN, "g" },
        { BlockColor.ORANGE, "o" },
    };

    /// <summary>
    /// Sprite base per item detail type. EXTENDCOLROW, EXTENDBOMB and SWAN get a colour suffix in
    /// GetBlockName, so their entries act as stems. Item types absent here, such as BLOCK, throw if
    /// they reach an ITEM lookup.
    /// </summary>
    public static Dictionary<BlockItem, string> blockItemName = new Dictionary<BlockItem, string>()
    {
        { BlockItem.COL, "firerocket_col" },
        { BlockItem.ROW, "firerocket_row" },
        { BlockItem.BOMB, "tntbombB" },
        { BlockItem.POP, "cube" },

        { BlockItem.EXTENDCOLROW, "cube" },
        { BlockItem.EXTENDBOMB, "cube" },
        { BlockItem.SWAN, "swan" },
    };

    /// <summary>
    /// GetBlockName looks up any sinker detail type here, while GetBlockMissionName names only
    /// SMALLSINKER and BIGSINKER; BIGSINKERNEIGHBOR shares the "whiteBox" sprite used by the
    /// blocker neighbour entries.
    /// </summary>
    public static Dictionary<BlockSinker, string> blockSinkerName = new Dictionary<BlockSinker, string>()
    {
        { BlockSinker.SMALLSINKER, "treasure_crown" },
        { BlockSinker.BIGSINKER, "sinker_big" },
        { BlockSinker.BIGSINKERNEIGHBOR, "whiteBox" },
    };

    /// <summary>
    /// Base sprite per blocker type. Several types share one base, so GetBlockName can return the
    /// same string for different types; for example TILE and LUGGAGE with blockLife 2 both give
    /// "stone_2".
    /// </summary>
    public static Dictionary<BlockBlocker, string> blockBlockerName = new Dictionary<BlockBlocker, string>()
    {
        { BlockBlocker.MAGICBALL, "magicball" },
        { BlockBlocker.TILE, "stone" },
        { BlockBlocker.OWLCANDLE, "owlcandle" },
        { BlockBlocker.ICE, "ice" },
        { BlockBlocker.BROOCH, "brooch" },
        { BlockBlocker.GOLDENROSE, "goldenrose" },
        { BlockBlocker.LUGGAGE, "stone" },
        { BlockBlocker.POTION, "silvercup_tray" },
        { BlockBlocker.COLORPOTION, "silvercup_tray" },
        { BlockBlocker.BUNNY, "pouch" },
        { BlockBlocker.QUARTZ, "quartz" },
        { BlockBlocker.HAT, "hat" },
        { BlockBlocker.MIRRORON, "mirror_on" },
        { BlockBlocker.MIRROROFF, "mirror_off" },
        { BlockBlocker.CUSHION, "colormagicball" },
        { BlockBlocker.MANDRAKE, "mandragon" },
        { BlockBlocker.HONEY, "honey" },
        { BlockBlocker.HONEYEMPTY, "honey" },

        { BlockBlocker.OWLCANDLEBIG, "owlcandle_big" },

        { BlockBlocker.COLORPOTION2, "silvercup_tray" },
        { BlockBlocker.METALBOX, "metalbox" },
        { BlockBlocker.HONEYJAR, "honeyjar" },
        { BlockBlocker.HARP, "harp" },
        { BlockBlocker.COLORPOT, "magicpot" },
        { BlockBlocker.CRYSTAL, "crystal" },
        { BlockBlocker.LAMP, "lamp" },
        { BlockBlocker.BUTTERFLY, "butterfly" },
        { BlockBlocker.BUBBLEPOTION, "bubblepotion" },
        { BlockBlocker.BATH, "blocker_bath" },
        { BlockBlocker.POTIONNEIGHBOR, "whiteBox" },
        { BlockBlocker.COLORPOTIONNEIGHBOR, "whiteBox" },
        { BlockBlocker.COLORPOTION2NEIGHBOR, "whiteBox" },
        { BlockBlocker.OWLCANDLEBIGNEIGHBOR, "whiteBox" },
        { BlockBlocker.GAS, "gas" },
        { BlockBlocker.ROCKETCOVER, "rocketcover" }
    };

    /// <summary>
    /// Chooses a name from blockType first and then detailType, and for some types appends the
    /// colour code or blockLife after underscores. Returns string.Empty for a blockType outside the
    /// five handled ones or for a blocker detail type with no branch. A colour or detail value
    /// missing from the matching table throws KeyNotFoundException instead.
    /// </summary>
    public static string GetBlockName(Data.BlockInfo info)
    {
        // Plain and cascade blocks are named only by colour; a RED cascade block gives
        // "block_red_cascade".
        if (info.blockType == (int)BlockType.BLOCK)
            return blockColorName[(BlockColor)info.blockColor];
        else if (info.blockType == (int)BlockType.FIELDCASCADE)
            return blockColorName[(BlockColor)info.blockColor] + "_cascade";
        else if (info.blockType == (int)BlockType.ITEM)
        {
            // Only these three item types read blockStateName; for example SWAN with GREEN gives
            // "swan_g". Every other item ignores blockColor.
            if (info.detailType == (int)BlockItem.EXTENDCOLROW || info.detailType == (int)BlockItem.EXTENDBOMB || info.detailType == (int)BlockItem.SWAN)
            {
                return string.Format("{0}_{1}", blockItemName[(BlockItem)info.detailType], blockStateName[(BlockColor)info.blockColor]);
            }
            else
                return blockItemName[(BlockItem)info.detailType];
        }
        else if (info.blockType == (int)BlockType.SINKER)
            return blockSinkerName[(BlockSinker)info.detailType];
        else if (info.blockType == (int)BlockType.BLOCKER)
        {
            // Each blocker branch follows one of four patterns: the base name alone, the base plus
            // blockLife, the base plus the colour code, or the base plus the colour code plus
            // blockLife. The string.Format("{0}") calls return the base name unchanged.
            if (info.detailType == (int)BlockBlocker.MAGICBALL)
            {
                return string.Format("{0}", blockBlockerName[(BlockBlocker)info.detailType]);
            }
            else if (info.detailType == (int)BlockBlocker.TILE)
            {
                // blockLife is formatted with its default ToString, so TILE with life 3 gives
                // "stone_3".
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], info.blockLife);
            }
            else if (info.detailType == (int)BlockBlocker.OWLCANDLE)
            {
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], info.blockLife);
            }
            else if (info.detailType == (int)BlockBlocker.ICE)
            {
                return string.Format("{0}", blockBlockerName[(BlockBlocker)info.detailType]);
            }
            else if (info.detailType == (int)BlockBlocker.LUGGAGE)
            {
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], info.blockLife);
            }
            else if (info.detailType == (int)BlockBlocker.POTION)
            {
                // POTION does not use its blocker table entry; it returns the plain colour block
                // name, for example "block_yellow" for YELLOW.
                return blockColorName[(BlockColor)info.blockColor];
            }
            else if (info.detailType == (int)BlockBlocker.BUNNY)
            {
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], info.blockLife);
            }
            else if (info.detailType == (int)BlockBlocker.COLORPOTION)
            {
                // The colour code comes before the life: BLUE with blockLife 2 gives
                // "silvercup_tray_b_2". BROOCH below uses the same order.
                return string.Format("{0}_{1}_{2}", blockBlockerName[(BlockBlocker)info.detailType], blockStateName[(BlockColor)info.blockColor], info.blockLife);
            }
            else if (info.detailType == (int)BlockBlocker.QUARTZ)
            {
                return string.Format("{0}", blockBlockerName[(BlockBlocker)info.detailType]);
            }
            else if (info.detailType == (int)BlockBlocker.COLORPOTION2)
            {
                // Unlike COLORPOTION, this type ignores both colour and life.
                return string.Format("{0}", blockBlockerName[(BlockBlocker)info.detailType]);
            }
            else if (info.detailType == (int)BlockBlocker.GOLDENROSE)
            {
                return string.Format("{0}", blockBlockerName[(BlockBlocker)info.detailType]);
            }
            else if (info.detailType == (int)BlockBlocker.BROOCH)
            {
                return string.Format("{0}_{1}_{2}", blockBlockerName[(BlockBlocker)info.detailType], blockStateName[(BlockColor)info.blockColor], info.blockLife);
            }
            else if (info.detailType == (int)BlockBlocker.GAS)
            {
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], info.blockLife);
            }
            else if (info.detailType == (int)BlockBlocker.HAT)
            {
                return string.Format("{0}", blockBlockerName[(BlockBlocker)info.detailType]);
            }
            else if (info.detailType == (int)BlockBlocker.MIRRORON)
            {
                return string.Format("{0}", blockBlockerName[(BlockBlocker)info.detailType]);
            }
            else if (info.detailType == (int)BlockBlocker.ROCKETCOVER)
            {
                // ROCKETCOVER and COLORPOT below carry a colour but no life; ORANGE gives
                // "rocketcover_o".
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], blockStateName[(BlockColor)info.blockColor]);
            }
            else if (info.detailType == (int)BlockBlocker.HONEYJAR)
            {
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], info.blockLife);
            }
            else if (info.detailType == (int)BlockBlocker.CRYSTAL)
            {
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], info.blockLife);
            }
            else if (info.detailType == (int)BlockBlocker.POTIONNEIGHBOR)
            {
                // The threshold picks the form. Life 2 or more gives "whiteBox_2", "whiteBox_3"
                // and so on, while life 1 or 0 gives "whiteBox_empty_1" or "whiteBox_empty_0". A
                // negative life also takes the empty form.
                if (info.blockLife >= 2)
                    return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], info.blockLife);
                else
                    return string.Format("{0}_empty_{1}", blockBlockerName[(BlockBlocker)info.detailType], info.blockLife);
            }
            else if (info.detailType == (int)BlockBlocker.HONEY)
            {
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], info.blockLife);
            }
            else if (info.detailType == (int)BlockBlocker.COLORPOTION2NEIGHBOR)
            {
                return string.Format("{0}", blockBlockerName[(BlockBlocker)info.detailType]);
            }
            else if (info.detailType == (int)BlockBlocker.METALBOX)
            {
                return string.Format("{0}", blockBlockerName[(BlockBlocker)info.detailType]);
            }
            else if (info.detailType == (int)BlockBlocker.LAMP)
            {
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], info.blockLife);
            }
            else if (info.detailType == (int)BlockBlocker.BATH)
            {
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], info.blockLife);
            }
            else if (info.detailType == (int)BlockBlocker.OWLCANDLEBIG)
            {
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], info.blockLife);
            }
            else if (info.detailType == (int)BlockBlocker.COLORPOT)
            {
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], blockStateName[(BlockColor)info.blockColor]);
            }
            else if (info.detailType == (int)BlockBlocker.BUTTERFLY)
            {
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], info.blockLife);
            }
            else if (info.detailType == (int)BlockBlocker.BUBBLEPOTION)
            {
                // BUBBLEPOTION always gets the literal "0" suffix, so it shows "bubblepotion_0"
                // whatever its life or colour.
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], "0");
            }
            else if (info.detailType == (int)BlockBlocker.HARP)
            {
                return string.Format("{0}", blockBlockerName[(BlockBlocker)info.detailType]);
            }
            else if (info.detailType == (int)BlockBlocker.OWLCANDLEBIGNEIGHBOR)
            {
                return string.Format("{0}", blockBlockerName[(BlockBlocker)info.detailType]);
            }
            else if (info.detailType == (int)BlockBlocker.MANDRAKE)
            {
                return string.Format("{0}", blockBlockerName[(BlockBlocker)info.detailType]);
            }
            else if (info.detailType == (int)BlockBlocker.CUSHION)
            {
                return string.Format("{0}", blockBlockerName[(BlockBlocker)info.detailType]);
            }
            else if (info.detailType == (int)BlockBlocker.HONEYEMPTY)
            {
                return string.Format("{0}", blockBlockerName[(BlockBlocker)info.detailType]);
            }
            else if (info.detailType == (int)BlockBlocker.MIRROROFF)
            {
                return string.Format("{0}", blockBlockerName[(BlockBlocker)info.detailType]);
            }

            // Reached when detailType matches no branch above, for instance COLORPOTIONNEIGHBOR,
            // so the caller receives an empty name rather than an exception.
            return string.Empty;
        }

        // Any blockType other than the five handled above ends here.
        return string.Empty;
    }

    /// <summary>
    /// Direct lookup with no fallback. An unknown name throws KeyNotFoundException and a null name
    /// throws ArgumentNullException; "heart" returns "heart_s".
    /// </summary>
    public static string GetItemName(string name)
    {
        return itemSpriteName[name];
    }

    /// <summary>
    /// Builds a colour block name with a suffix for the item state. Only BLOCK, COL, BOMB and POP
    /// are handled, so ROW and the other states return string.Empty. For example, BOMB with RED
    /// gives "block_red_bomb".
    /// </summary>
    public static string GetStateName(BlockItem state, Data.BlockInfo info)
    {
        if (state == BlockItem.BLOCK)
            return string.Format("{0}", blockColorName[(BlockColor)info.blockColor]);
        else if (state == BlockItem.COL)
            return string.Format("{0}{1}", blockColorName[(BlockColor)info.blockColor], "_line");
        else if (state == BlockItem.BOMB)
            return string.Format("{0}{1}", blockColorName[(BlockColor)info.blockColor], "_bomb");
        else if (state == BlockItem.POP)
            return string.Format("{0}{1}", blockColorName[(BlockColor)info.blockColor], "_cube");

        return string.Empty;
    }
    /// <summary>
    /// Overload without a state: it puts a fixed prefix before the one-letter colour code, so PINK
    /// gives "block_state_p" and RANDOM gives "block_state_w".
    /// </summary>
    public static string GetStateName(Data.BlockInfo info)
    {
        return string.Format("{0}{1}", "block_state_", blockStateName[(BlockColor)info.blockColor]);
    }

    /// <summary>
    /// Only CAGE uses the layer's life; life 2 gives "cage_2". The other five handled layers have
    /// fixed names, and any other layer type gives string.Empty.
    /// </summary>
    public static string GetLayerName(Data.LayerInfo info)
    {
        if ((LayerType)info.layerType == LayerType.BUBBLE)
            return string.Format("{0}", "bubble");
        else if ((LayerType)info.layerType == LayerType.CAGE)
            return string.Format("cage_{0}", info.layerLife);
        else if ((LayerType)info.layerType == LayerType.TRAP2)
            return string.Format("{0}", "trap02");
        else if ((LayerType)info.layerType == LayerType.TRAP1)
            return string.Format("{0}", "trap01");
        else if ((LayerType)info.layerType == LayerType.DUSTMAN)
            return string.Format("{0}", "dustman");
        else if ((LayerType)info.layerType == LayerType.CAGEAROUND)
            return string.Format("{0}", "cagearound");

        return string.Empty;
    }

    /// <summary>
    /// Dispatches on missionType. FIELD missions read info.type as a BlockType and LAYER missions
    /// read the same field as a LayerType; any other mission type gives string.Empty.
    /// </summary>
    public static string GetMissionName(Data.MissionInfo info)
    {
        if (info.missionType == (int)MissionType.FIELD)
            return(GetBlockMissionName(info));
        else if(info.missionType == (int)MissionType.LAYER)
            return (GetLayerMissionName(info));

        return string.Empty;
    }

    /// <summary>
    /// Mission counterpart of GetBlockName that reads info.type instead of blockType. Most blockers
    /// use a fixed "m" or "0" suffix in place of blockLife, and several return names that are not
    /// in blockBlockerName at all, so the result can differ from the board sprite for the same
    /// piece.
    /// </summary>
    public static string GetBlockMissionName(Data.MissionInfo info)
    {
        if (info.type == (int)BlockType.BLOCK)
            return blockColorName[(BlockColor)info.blockColor];
        else if (info.type == (int)BlockType.FIELDCASCADE)
            return blockColorName[(BlockColor)info.blockColor] + "_cascade";
        else if (info.type == (int)BlockType.ITEM)
        {
            // Only EXTENDCOLROW gets the colour suffix here. EXTENDBOMB and SWAN, which
            // GetBlockName suffixes, return the bare stem "cube" or "swan".
            if (info.detailType == (int)BlockItem.EXTENDCOLROW)
            {
                return string.Format("{0}_{1}", blockItemName[(BlockItem)info.detailType], blockStateName[(BlockColor)info.blockColor]);
            }
            else
                return blockItemName[(BlockItem)info.detailType];
        }
        else if (info.type == (int)BlockType.SINKER)
        {
            // Only the two sinker sizes are named, and BIGSINKER gives "sinker_big_m". Any other
            // sinker detail type skips both returns and falls through to the final string.Empty.
            if (info.detailType == (int)BlockSinker.SMALLSINKER)
                return blockSinkerName[(BlockSinker)info.detailType];
            else if (info.detailType == (int)BlockSinker.BIGSINKER)
                return string.Format("{0}_{1}", blockSinkerName[(BlockSinker)info.detailType], "m");
        }
        else if (info.type == (int)BlockType.BLOCKER)
        {
            if (info.detailType == (int)BlockBlocker.MAGICBALL)
            {
                return string.Format("{0}", blockBlockerName[(BlockBlocker)info.detailType]);
            }
            else if (info.detailType == (int)BlockBlocker.TILE)
            {
                // TILE always shows life 0 and gives "stone_0" whatever its blockLife.
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], 0);
            }
            else if (info.detailType == (int)BlockBlocker.OWLCANDLE)
            {
                // OWLCANDLE, BUNNY, HONEY, BUTTERFLY and BUBBLEPOTION take the fixed "m" suffix,
                // so OWLCANDLE gives "owlcandle_m".
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], "m");
            }
            else if (info.detailType == (int)BlockBlocker.ICE)
            {
                return string.Format("{0}", blockBlockerName[(BlockBlocker)info.detailType]);
            }
            else if (info.detailType == (int)BlockBlocker.LUGGAGE)
            {
                // LUGGAGE and BROOCH are the only blocker branches here that still use the real
                // blockLife.
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], info.blockLife);
            }
            else if (info.detailType == (int)BlockBlocker.POTION)
            {
                return blockColorName[(BlockColor)info.blockColor];
            }
            else if (info.detailType == (int)BlockBlocker.BUNNY)
            {
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], "m");
            }
            else if (info.detailType == (int)BlockBlocker.COLORPOTION)
            {
                // RANDOM gets the code "m" instead of its table code "w", and the life is fixed at
                // 0: RANDOM gives "silvercup_tray_m_0" and RED gives "silvercup_tray_r_0".
                if(info.blockColor == (int)BlockColor.RANDOM) //랜덤
                    return string.Format("{0}_{1}_{2}", blockBlockerName[(BlockBlocker)info.detailType], "m", 0);
                else
                    return string.Format("{0}_{1}_{2}", blockBlockerName[(BlockBlocker)info.detailType], blockStateName[(BlockColor)info.blockColor], 0);
            }
            else if (info.detailType == (int)BlockBlocker.QUARTZ)
            {
                // QUARTZ and GOLDENROSE return literal names that are not their table entries, so
                // editing blockBlockerName does not change these results.
                return "silvercup";
            }
            else if (info.detailType == (int)BlockBlocker.COLORPOTION2)
            {
                // COLORPOTION2 and COLORPOTION2NEIGHBOR share this logic. Both give
                // "colorsilvercup_m" for RANDOM or, for example, "colorsilvercup_y" for YELLOW;
                // the non-random form matches GetColorSilverCupName.
                if (info.blockColor == (int)BlockColor.RANDOM) //랜덤
                    return string.Format("{0}", "colorsilvercup_m");
                else
                    return string.Format("{0}_{1}", "colorsilvercup", blockStateName[(BlockColor)info.blockColor]);
            }
            else if (info.detailType == (int)BlockBlocker.GOLDENROSE)
            {
                return "goldbar";
            }
            else if (info.detailType == (int)BlockBlocker.BROOCH)
            {
                return string.Format("{0}_{1}_{2}", blockBlockerName[(BlockBlocker)info.detailType], blockStateName[(BlockColor)info.blockColor], info.blockLife);
            }
            else if (info.detailType == (int)BlockBlocker.GAS)
            {
                // GAS, LAMP, BATH and OWLCANDLEBIG use the fixed string "0" where GetBlockName
                // uses blockLife.
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], "0");
            }
            else if (info.detailType == (int)BlockBlocker.MIRRORON)
            {
                return "mirror_m";
            }
            else if (info.detailType == (int)BlockBlocker.ROCKETCOVER)
            {
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], blockStateName[(BlockColor)info.blockColor]);
            }
            else if (info.detailType == (int)BlockBlocker.HONEYJAR)
            {
                return string.Format("{0}", blockBlockerName[(BlockBlocker)info.detailType]);
            }
            else if (info.detailType == (int)BlockBlocker.CRYSTAL)
            {
                return string.Format("{0}", blockBlockerName[(BlockBlocker)info.detailType]);
            }
            else if (info.detailType == (int)BlockBlocker.HONEY)
            {
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], "m");
            }
            else if (info.detailType == (int)BlockBlocker.COLORPOTION2NEIGHBOR)
            {
                if (info.blockColor == (int)BlockColor.RANDOM) //랜덤
                    return string.Format("{0}", "colorsilvercup_m");
                else
                    return string.Format("{0}_{1}", "colorsilvercup", blockStateName[(BlockColor)info.blockColor]);
            }
            else if (info.detailType == (int)BlockBlocker.METALBOX)
            {
                return string.Format("{0}", blockBlockerName[(BlockBlocker)info.detailType]);
            }
            else if (info.detailType == (int)BlockBlocker.LAMP)
            {
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], "0");
            }
            else if (info.detailType == (int)BlockBlocker.BATH)
            {
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], "0");
            }
            else if (info.detailType == (int)BlockBlocker.OWLCANDLEBIG)
            {
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], "0");
            }
            else if (info.detailType == (int)BlockBlocker.COLORPOT)
            {
                // Unlike COLORPOTION, RANDOM keeps its usual "w" code here, so both branches give
                // the same result for RANDOM: "magicpot_w".
                if (info.blockColor == (int)BlockColor.RANDOM) //랜덤
                    return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], "w");
                else
                    return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], blockStateName[(BlockColor)info.blockColor]);
            }
            else if (info.detailType == (int)BlockBlocker.BUTTERFLY)
            {
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], "m");
            }
            else if (info.detailType == (int)BlockBlocker.BUBBLEPOTION)
            {
                return string.Format("{0}_{1}", blockBlockerName[(BlockBlocker)info.detailType], "m");
            }
            else if (info.detailType == (int)BlockBlocker.OWLCANDLEBIGNEIGHBOR)
            {
                return string.Format("{0}", blockBlockerName[(BlockBlocker)info.detailType]);
            }
        }

        // Reached by unhandled sinker or blocker detail types, such as POTIONNEIGHBOR or HARP, and
        // by block types outside the five branches.
        return string.Empty;
    }

    /// <summary>
    /// Handles three of the layer types that GetLayerName knows. CAGE is always "cage_0" whatever
    /// its life, and TRAP1, TRAP2, DUSTMAN or any other layer type give string.Empty.
    /// </summary>
    public static string GetLayerMissionName(Data.MissionInfo info)
    {
        if ((LayerType)info.type == LayerType.BUBBLE)
            return string.Format("{0}", "bubble");
        else if ((LayerType)info.type == LayerType.CAGE)
            return string.Format("cage_0");
        else if ((LayerType)info.type == LayerType.CAGEAROUND)
            return string.Format("{0}", "cagearound");

        return string.Empty;
    }

    /// <summary>
    /// Takes a raw int and casts it to BlockColor, so the value must match one of the seven keys in
    /// blockStateName or the lookup throws. RANDOM gives "colorsilvercup_w", while
    /// GetBlockMissionName gives "colorsilvercup_m" for a RANDOM colour potion.
    /// </summary>
    public static string GetColorSilverCupName(int color)
    {
        return string.Format("{0}_{1}", "colorsilvercup", blockStateName[(BlockColor)color]);
    }
}
