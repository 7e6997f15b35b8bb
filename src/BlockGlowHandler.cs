/*
 * Picks the glow sprite for a block: the cascade glow for CASCADE-type blocks and the plain glow
 * for every other type.
 */
using UnityEngine;
using Data;

public class BlockGlowHandler : MonoBehaviour, IWidget
{
    public tk2dSprite sprite;

    public void SetData(BlockInfo info)
    {
        if(info.blockType == (int)BlockType.CASCADE)
        {
            sprite.SetSprite("block_glow_cascade");
        }
        else
        {
            sprite.SetSprite("block_glow");
        }

        DoDataExchange();
    }

    public void DoDataExchange()
    {
    }
}
