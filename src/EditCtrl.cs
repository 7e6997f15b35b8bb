/*
 * Lets a level editor paint layers and blocks onto a BlockGrid with the mouse. LevelLoad clears
 * the grid and rebuilds the guide lines and cell markers, then fills layers and blocks from the
 * level's flat arrays. Update polls the mouse every frame: a held left button paints the selected
 * template into the cell under the cursor, and a held right button erases it. SetLayer and
 * SetBlock pick the edit mode and template; each paint copies the template's fields into new info
 * objects. 2x2 pieces go through SetNeighborBlock, and every CreateBlock call passes the current
 * isForwardBlock, which InitChangeDepth toggles.
 */
using UnityEngine;
using System.Collections.Generic;

public class EditCtrl : MonoBehaviour
{
    /// <summary>
    /// Turns mouse positions into world points; OnMouseLeftDrag and OnMouseRightDrag then map these
    /// into grid cells.
    /// </summary>
    public Camera viewCamera;
    public BlockGrid grid;
    /// <summary>
    /// Parent of all guide lines and cell markers, so they move with the grid view.
    /// </summary>
    public GameObject editGrid;

    /// <summary>
    /// Source of the layerInfo and blockInfo arrays, read cell by cell at w * Coordinate.height +
    /// h.
    /// </summary>
    public Data.LevelData currentLevel;
    Data.BlockInfo currentBlockInfo;
    Data.LayerInfo currentLayerInfo;

    private EditType editType;

    /// <summary>
    /// Passed to every CreateBlock here; InitChangeDepth flips it and recreates the existing blocks
    /// with the new value.
    /// </summary>
    bool isForwardBlock = false;

    /// <summary>
    /// Kept so the lines and markers from an earlier Init can be destroyed before new ones are
    /// made.
    /// </summary>
    List<EditLineHandler> editLine = new List<EditLineHandler>();
    List<LayerPointHandler> layerPoint = new List<LayerPointHandler>();

    void Update()
    {
        // Left takes priority when both buttons are held. Because the buttons are polled every
        // frame, holding one while moving paints or erases along the path.
        if (Input.GetKey(KeyCode.Mouse0))
        {
            Vector3 mousePosition = Input.mousePosition;

            this.OnMouseLeftDrag(mousePosition);
        }
        else if (Input.GetKey(KeyCode.Mouse1))
        {
            Vector3 mousePosition = Input.mousePosition;

            this.OnMouseRightDrag(mousePosition);
        }
    }
    
    public void LevelLoad(Data.LevelData _currentLevel)
    {
        // Order matters: Init clears the grid first, then layers are built, and then the blocks
        // that sit on them.
        currentLevel = _currentLevel;
        this.Init();
        this.GenerateLayer();
        this.GenerateBlock();
    }

    public void Init()
    {
        grid.Init();
        this.CreateEditLine();
        this.CreatePoint();
    }

    private void CreateEditLine()
    {
        // Old lines are destroyed first, so repeated calls to Init or LevelLoad don't stack
        // duplicates.
        for (int i = 0; i < editLine.Count; i++)
        {
            Destroy(editLine[i].gameObject);
        }
        editLine.Clear();

        // width + 1 vertical lines bound width cells. Each is stretched to the grid's full height,
        // height * sizeY.
        for (int i = 0; i < Coordinate.width + 1; i++)
        {
            EditLineHandler line = Widget.Create<EditLineHandler>();
            line.transform.parent = editGrid.transform;
            line.transform.localScale = new Vector3(1f, Coordinate.height * Coordinate.sizeY, 1f);

            // Centers the lines on the grid. For example, width 8 and sizeX 1 put i = 0 at -4 and
            // i = 8 at 4.
            float calcH = (i * Coordinate.sizeX) - ((float)Coordinate.width / 2 * Coordinate.sizeX);

            line.transform.localPosition = new Vector3(calcH, 0f, 0f);
            line.name = "line";
            line.SetData(true);

            editLine.Add(line);
        }

        for (int i = 0; i < Coordinate.height + 1; i++)
        {
            EditLineHandler line = Widget.Create<EditLineHandler>();
            line.transform.parent = editGrid.transform;
            line.transform.localScale = new Vector3(Coordinate.width * Coordinate.sizeX, 1f, 1f);

            // Same centering along y: height 9 and sizeY 1 run the lines from -4.5 to 4.5.
            float calcV = (i * Coordinate.sizeY) - ((float)Coordinate.height / 2 * Coordinate.sizeY);

            line.transform.localPosition = new Vector3(0f, calcV, 0f);
            line.name = "line";
            line.SetData(false);

            editLine.Add(line);
        }
    }

    private void CreatePoint()
    {
        for (int i = 0; i < layerPoint.Count; i++)
        {
            Destroy(layerPoint[i].gameObject);
        }
        layerPoint.Clear();

        // One marker per cell, placed at the cell's world point and moved 10 units along
        // Vector3.back in z. All start hidden until ShowPoint.
        for (int w = 0; w < Coordinate.width; w++)
        {
            for (int h = 0; h < Coordinate.height; h++)
            {
                LayerPointHandler point = Widget.Create<LayerPointHandler>();
                point.transform.parent = editGrid.transform;
                point.transform.localScale = Vector3.one;

                point.transform.localPosition = Coordinate.PuzzleToWorld(new Point(w, h)) + Vector3.back * 10f;
                point.name = "line";
                point.SetData(new Point(w, h));
                point.gameObject.SetActive(false);

                layerPoint.Add(point);
            }
        }
    }

    public void InitFull()
    {
        for (int w = 0; w < Coordinate.width; w++)
        {
            for (int h = 0; h < Coordinate.height; h++)
            {
                // Only cells with no layer are filled: each gets a layer of type 0 and life 0,
                // plus a Normal block. Cells that already have a layer are left untouched.
                if (grid.Layers[w, h] == null)
                {
                    Data.LayerInfo info = new Data.LayerInfo();
                    info.layerType = 0;
                    info.layerLife = 0;

                    grid.CreateLayer(new Point(w, h), info, BlockSinkerDirection.NONE, true);

                    Data.BlockInfo info2 = new Data.BlockInfo();
                    info2.blockType = (int)BlockType.Normal;
                    info2.blockColor = 0;
                    info2.detailType = 0;
                    info2.blockLife = 0;

                    grid.CreateBlock(gameObject, new Point(w, h), info2, null, null, true, isForwardBlock);
                }
            }
        }
    }

    public void InitChangeDepth()
    {
        isForwardBlock = !isForwardBlock;

        this.GenerateChangeDepth();
    }


    public void ShowPoint()
    {
        // All markers are set to the opposite of the first marker's state, so a mixed state
        // becomes uniform. This needs CreatePoint to have run, or layerPoint[0] throws.
        bool prev = layerPoint[0].gameObject.activeSelf;
        for (int i = 0; i < layerPoint.Count; i++)
        {
            layerPoint[i].gameObject.SetActive(!prev);
        }
    }

    public void Delete()
    {
        grid.Init();
    }

    public bool IsNewLevel()
    {
        // Only blocks count: a grid with layers but no blocks still reports a new level.
        for (int w = 0; w < Coordinate.width; w++)
        {
            for (int h = 0; h < Coordinate.height; h++)
            {
                if (grid.Blocks[w, h] != null)
                    return false;
            }
        }

        return true;
    }

    private void GenerateLayer()
    {
        for (int w = 0; w < Coordinate.width; w++)
        {
            for (int h = 0; h < Coordinate.height; h++)
            {
                // Cell data is read at w * height + h, the layout the editor stores.
                grid.CreateLayer(new Point(w, h), currentLevel.layerInfo[(w * Coordinate.height + h)], BlockSinkerDirection.NONE, true);
            }
        }
    }

    private void GenerateBlock()
    {
        for (int w = 0; w < Coordinate.width; w++)
        {
            for (int h = 0; h < Coordinate.height; h++)
            {
                // Same flat layout as the layers. With height 9, cell (2, 3) reads blockInfo[2 * 9
                // + 3] = blockInfo[21].
                grid.CreateBlock(gameObject, new Point(w, h), currentLevel.blockInfo[(w * Coordinate.height + h)], null, null, true, isForwardBlock);
            }
        }
    }

    private void GenerateChangeDepth()
    {
        for (int w = 0; w < Coordinate.width; w++)
        {
            for (int h = 0; h < Coordinate.height; h++)
            {
                // Each existing block is recreated from its own info, so only the depth flag
                // changes. Empty cells stay empty.
                if (grid.Blocks[w, h] != null)
                {
                    grid.CreateBlock(gameObject, new Point(w, h), grid.Blocks[w, h].info, null, null, true, isForwardBlock);
                }
            }
        }
    }

    //Left Click
    void OnMouseLeftDrag(Vector3 mousePosition)
    {
        // The world point is moved into the grid's local space before WorldToPuzzle, so a moved or
        // scaled grid still maps to the right cell.
        Vector3 vW = viewCamera.ScreenToWorldPoint(mousePosition);
        Vector3 vP = this.grid.gameObject.transform.InverseTransformPoint(vW);

        Point index = Coordinate.WorldToPuzzle(vP);

        // Clicks outside the 0..width-1 and 0..height-1 range are ignored.
        if (index.x < 0 || index.x > Coordinate.width - 1)
            return;
        if (index.y < 0 || index.y > Coordinate.height - 1)
            return;

        // Layer mode paints the layer and, if the cell has no block, also adds a default Normal
        // block.
        if (editType == EditType.LAYER)
        {
            Data.LayerInfo info = new Data.LayerInfo();
            info.layerType = currentLayerInfo.layerType;
            info.layerLife = currentLayerInfo.layerLife;

            grid.CreateLayer(index, info, BlockSinkerDirection.NONE, true);

            if (grid.Blocks[index.x, index.y] == null)
            {
                Data.BlockInfo info2 = new Data.BlockInfo();
                info2.blockType = (int)BlockType.Normal;
                info2.blockColor = 0;
                info2.detailType = 0;
                info2.blockLife = 0;

                grid.CreateBlock(gameObject, index, info2, null, null, true, isForwardBlock);
            }
        }
        else if (editType == EditType.BLOCK)
        {
            // For a big piece, painting stops when the cell already holds that piece's neighbor
            // part. Dragging across a placed piece therefore doesn't start new pieces from its
            // neighbor cells.
            if (currentBlockInfo.blockType == (int)BlockType.SKULL && currentBlockInfo.detailType == (int)BlockBlocker.POTION)
            {
                //デカ犬スカル
                if (grid.Blocks[index.x, index.y] != null && grid.Blocks[index.x, index.y].info.blockType == (int)BlockType.SKULL && grid.Blocks[index.x, index.y].info.detailType == (int)BlockBlocker.POTIONNEIGHBOR)
                    return;
                SetNeighborBlock((int)BlockBlocker.POTIONNEIGHBOR, index);
            }
            else if (currentBlockInfo.blockType == (int)BlockType.SKULL && currentBlockInfo.detailType == (int)BlockBlocker.COLORPOTION)
            {
                //デカ猫スカル
                if (grid.Blocks[index.x, index.y] != null && grid.Blocks[index.x, index.y].info.blockType == (int)BlockType.SKULL && grid.Blocks[index.x, index.y].info.detailType == (int)BlockBlocker.COLORPOTIONNEIGHBOR)
                    return;
                SetNeighborBlock((int)BlockBlocker.COLORPOTIONNEIGHBOR, index);
            }
            else if (currentBlockInfo.blockType == (int)BlockType.SKULL && currentBlockInfo.detailType == (int)BlockBlocker.COLORPOTION2)
            {
                //デカウサギスカル
                if (grid.Blocks[index.x, index.y] != null && grid.Blocks[index.x, index.y].info.blockType == (int)BlockType.SKULL && grid.Blocks[index.x, index.y].info.detailType == (int)BlockBlocker.COLORPOTION2NEIGHBOR)
                    return;
                SetNeighborBlock((int)BlockBlocker.COLORPOTION2NEIGHBOR, index);
            }
            else if (currentBlockInfo.blockType == (int)BlockType.INVISIBLE && currentBlockInfo.detailType == (int)BlockSinker.BIGSINKER)
            {
                //デカ不可視騎士
                if (grid.Blocks[index.x, index.y] != null && grid.Blocks[index.x, index.y].info.blockType == (int)BlockType.INVISIBLE && grid.Blocks[index.x, index.y].info.detailType == (int)BlockSinker.BIGSINKERNEIGHBOR)
                    return;
                SetNeighborBlock((int)BlockSinker.BIGSINKERNEIGHBOR, index);
            }
            else if (currentBlockInfo.blockType == (int)BlockType.SKULL && currentBlockInfo.detailType == (int)BlockBlocker.OWLCANDLEBIG)
            {
                //デカ不可視スカル
                if (grid.Blocks[index.x, index.y] != null && grid.Blocks[index.x, index.y].info.blockType == (int)BlockType.SKULL && grid.Blocks[index.x, index.y].info.detailType == (int)BlockBlocker.OWLCANDLEBIGNEIGHBOR)
                    return;
                SetNeighborBlock((int)BlockBlocker.OWLCANDLEBIGNEIGHBOR, index);
            }
            else
            {
                // Any other template is copied field by field into a new info object before it is
                // placed.
                Data.BlockInfo info = new Data.BlockInfo();
                info.blockType = currentBlockInfo.blockType;
                info.blockColor = currentBlockInfo.blockColor;
                info.detailType = currentBlockInfo.detailType;
                info.blockLife = currentBlockInfo.blockLife;

                grid.CreateBlock(gameObject, index, info, null, null, true, isForwardBlock);
            }
        }
    }

    /// <summary>
    /// Places the anchor cell from the template, then fills (x+1, y), (x+1, y+1) and (x, y+1) with
    /// the given neighbor detailType and life 99. For example, an anchor at (3, 4) fills (4, 4),
    /// (4, 5) and (3, 5).
    /// </summary>
    void SetNeighborBlock(int type, Point point)
    {
        Data.BlockInfo info1 = new Data.BlockInfo();
        info1.blockType = currentBlockInfo.blockType;
        info1.blockColor = currentBlockInfo.blockColor;
        info1.detailType = currentBlockInfo.detailType;
        info1.blockLife = currentBlockInfo.blockLife;

        grid.CreateBlock(gameObject, point, info1, null, null, true, isForwardBlock);

        Data.BlockInfo info2 = new Data.BlockInfo();
        info2.blockType = currentBlockInfo.blockType;
        info2.blockColor = currentBlockInfo.blockColor;
        info2.detailType = type;
        info2.blockLife = 99;

        grid.CreateBlock(gameObject, new Point((point.x + 1), point.y), info2, null, null, true, isForwardBlock);

        Data.BlockInfo info3 = new Data.BlockInfo();
        info3.blockType = currentBlockInfo.blockType;
        info3.blockColor = currentBlockInfo.blockColor;
        info3.detailType = type;
        info3.blockLife = 99;

        grid.CreateBlock(gameObject, new Point((point.x + 1), (point.y + 1)), info3, null, null, true, isForwardBlock);

        Data.BlockInfo info4 = new Data.BlockInfo();
        info4.blockType = currentBlockInfo.blockType;
        info4.blockColor = currentBlockInfo.blockColor;
        info4.detailType = type;
        info4.blockLife = 99;

        grid.CreateBlock(gameObject, new Point(point.x, (point.y + 1)), info4, null, null, true, isForwardBlock);
    }

    //Right Click
    void OnMouseRightDrag(Vector3 mousePosition)
    {
        Vector3 vW = viewCamera.ScreenToWorldPoint(mousePosition);
        Vector3 vP = this.grid.gameObject.transform.InverseTransformPoint(vW);

        Point index = Coordinate.WorldToPuzzle(vP);

        if (index.x < 0 || index.x > Coordinate.width - 1)
            return;
        if (index.y < 0 || index.y > Coordinate.height - 1)
            return;

        if (editType == EditType.LAYER)
        {
            // In layer mode, the layer and its block are both removed. In block mode, only the
            // block is removed.
            grid.LayerDestroy(index);
            grid.BlockDestroy(index);
        }
        else if (editType == EditType.BLOCK)
        {
            grid.BlockDestroy(index);
        }
    }

    public void SetLayer(Data.LayerInfo layerInfo)
    {
        // Sets the mode the next paint uses; painting copies layerType and layerLife from this
        // template.
        editType = EditType.LAYER;
        currentLayerInfo = layerInfo;
    }

    public void SetBlock(Data.BlockInfo blockInfo)
    {
        // Switches to block mode. The 2x2 branches in OnMouseLeftDrag check this template's
        // blockType and detailType.
        editType = EditType.BLOCK;
        currentBlockInfo = blockInfo;
    }

}
