/*
 * Keeps the puzzle board as two parallel grids indexed [x, y]: one of layers (the cell
 * backgrounds, such as cage, lock, trap, dust and bubble) and one of the blocks that sit on them.
 * It answers the game's questions about those grids. Layers and blocks are built and torn down
 * through CreateLayer/CreateBlock and LayerDestroy/BlockDestroy, and the create methods
 * reconfigure a handler already in the cell rather than making a second one. The match searches
 * return BlockHandler lists for other code to act on; these are four-way flood fills, item blast
 * shapes and the side effects around a match. Several searches and the Change* methods also
 * rewrite block or layer info and rebuild it in place. SetMoveBlockPoint works out falling by
 * moving references down the grid and recording targets in movePoint, which SetBlock later
 * commits. Init must run before any other call, because every method indexes arrays that Init
 * allocates.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;

public class BlockGrid : MonoBehaviour {
	/// <summary>
	/// Layer per cell. A null entry means the cell has no layer, and most checks here treat that as
	/// a cell that can't be played or matched.
	/// </summary>
	LayerHandler[,] layers;
	/// <summary>
	/// Block per cell. An entry may be null, or may be a block whose status is DESTROY that is
	/// still waiting for BlockDestroy. IsExtantBlock filters out both cases.
	/// </summary>
	BlockHandler[,] blocks;
	/// <summary>
	/// rows and cols record the size of the arrays as last allocated. Init can then tear down the
	/// old contents even after Coordinate.width and height have changed. On the first call both are
	/// 0, so the teardown loop does nothing.
	/// </summary>
	int rows = 0;
	int cols = 0;

	/// <summary>
	/// Holds the blocks whose hint animation was started last, so that StopHintAnimation can reach
	/// them later.
	/// </summary>
	List<BlockHandler> currentHintBlocks = new List<BlockHandler>();

	/// <summary>
	/// The teardown runs before the new sizes are read, so it walks the old bounds and destroys
	/// every live layer and block handler with its GameObject. A board can therefore be reloaded at
	/// a different size without leaving orphans.
	/// </summary>
	public void Init() {
        for(int i=0; i<rows; i++) {
            for(int j=0; j<cols; j++) {
                if(layers[i, j] != null) {
                    LayerDestroy(new Point(i, j));
                }
                if(blocks[i, j] != null) {
                    BlockDestroy(new Point(i, j));
                }
            }
        }
        // rows follows width, which is x, and cols follows height, which is y, to match the [x, y]
        // indexing used everywhere else.
        rows = Coordinate.width;
        cols = Coordinate.height;
        layers = new LayerHandler[rows, cols];
		blocks = new BlockHandler[rows, cols];
		for(int i=0; i<rows; i++) {
			for(int j=0; j<cols; j++) {
				layers[i, j] = null;
				blocks[i, j] = null;
			}
		}
	}
	
	/// <summary>
	/// Returns the live array, not a copy. Writing through it changes the grid, as LayerDestroy
	/// does.
	/// </summary>
	public LayerHandler[,] Layers
	{
		get { return layers; }
	}
	
	public BlockHandler[,] Blocks
	{
		get { return blocks; }
	}

	/// <summary>
	/// A layer of type UFO is ignored: no handler is made for its cell and any existing one is left
	/// as it is. CreateBlock also refuses cells whose layer reads UFO.
	/// </summary>
	public void CreateLayer(Point _point, LayerInfo _info, BlockSinkerDirection _sinkerDirection = BlockSinkerDirection.NONE, bool _isEdit = false) {
        if (_info.layerType == (int) LayerType.UFO)  {
            return;
        }

		// Only the type and the life are carried over, into a new LayerInfo object, so the handler
		// is given that object rather than _info itself.
		LayerInfo layerInfo = new LayerInfo ();
		layerInfo.layerType = _info.layerType;
		layerInfo.layerLife = _info.layerLife;

        // When the cell already has a layer, that handler is reconfigured in place.
        // ChangeTrapLayer and ChangeDustLayer rely on this: they edit a layer's info and then call
        // CreateLayer to rebuild its look.
        if(layers[_point.x, _point.y] == null) {
            LayerHandler layer = Widget.Create<LayerHandler>();
            layer.transform.parent = transform;
			// Each layer is offset along Vector3.back by x*0.00001 + y*0.0001, so no two layers
			// share a depth. For example, (2,3) gets 0.00002 + 0.0003 = 0.00032. The y step is ten
			// times the x step, so on boards narrower than 10 columns every row sits further back
			// than all cells of the rows below it.
			layer.transform.localPosition = Coordinate.PuzzleToWorld(new Point(_point.x, _point.y)) + Vector3.back * _point.x * 0.00001f + Vector3.back * _point.y * 0.0001f;
			layer.name = "layer";
            // The scale is uniform and comes from Coordinate.sizeX alone.
            layer.transform.localScale = Vector3.one * Coordinate.sizeX;
            layer.SetData(layerInfo, _sinkerDirection, _isEdit);
            layers[_point.x, _point.y] = layer;
        } else {
            layers[_point.x, _point.y].transform.parent = transform;
			layers[_point.x, _point.y].transform.localPosition = Coordinate.PuzzleToWorld(new Point(_point.x, _point.y)) + Vector3.back * _point.x * 0.00001f + Vector3.back * _point.y * 0.0001f;
			layers[_point.x, _point.y].name = "layer";
            layers[_point.x, _point.y].transform.localScale = Vector3.one * Coordinate.sizeX;
            layers[_point.x, _point.y].SetData(layerInfo, _sinkerDirection, _isEdit);
        }
	}

    /// <summary>
    /// Does nothing when the cell has no layer, when the layer is UFO, or when the block type is
    /// NONE. The first of these checks also means the layer must be created before the block.
    /// </summary>
    public void CreateBlock(GameObject _parent, Point _point, BlockInfo _info, int[] _rate, CascadeInfo _cascadeInfo=null, bool _isEdit = false, bool _isForward = false) {
        if(Layers[_point.x, _point.y] == null) {
            return;
        }
        if(Layers[_point.x, _point.y].info.layerType == (int) LayerType.UFO) {
            return;
        }
        if(_info.blockType == (int)BlockType.NONE) {
            return;
        }
        // Taking the copy first matters because ExtendcolrowMatch, ResetBlock and ChangeMirror
        // pass the handler's own info back in. The values are read here before SetData receives
        // them.
        BlockInfo blockInfo = new BlockInfo();
        blockInfo.blockType = _info.blockType;
        blockInfo.blockColor = _info.blockColor;
		blockInfo.detailType = _info.detailType;
		blockInfo.blockLife = _info.blockLife;

		// The depth is a base of 0.005 plus y*0.0002, with no x term, so blocks in the same row
		// share a depth. At (2,3) that is 0.0056 against the layer's 0.00032. The block stays
		// ahead of its own layer on any board narrower than 500 columns.
		Vector3 blockPos = Coordinate.PuzzleToWorld(_point) + Vector3.back * 0.005f + Vector3.back * _point.y * 0.0002f;

        // Composed item blocks are pushed a further 3 units back. Combined with the 0.005 base,
        // this keeps them on a different depth from ordinary blocks.
        if(_info.blockType == (int)BlockType.COMPOSE) {
            blockPos += Vector3.back * 3f;
        }

        // In edit mode, _isForward adds another 10 units. The flag has no effect outside edit
        // mode.
        if (_isEdit) {
			if (_isForward) {
                blockPos += Vector3.back * 10f;
			}
		}
		
        // When the cell already has a block, that handler is reused and SetData is called on it
        // again. This is how a block's type or colour is changed without replacing the object.
        if(blocks[_point.x, _point.y] == null) {
            BlockHandler block = Widget.Create<BlockHandler>();
            block.transform.parent = transform;
            block.transform.localPosition = blockPos;
			block.name = "block";
            block.transform.localScale = Vector3.one * Coordinate.sizeX;
            block.SetData(_parent, _point, blockInfo, _rate, _isEdit);
            blocks[_point.x, _point.y] = block;
        } else {
			blocks[_point.x, _point.y].transform.parent = transform;
			blocks[_point.x, _point.y].transform.localPosition = blockPos;
			blocks[_point.x, _point.y].name = "block";
			blocks[_point.x, _point.y].transform.localScale = Vector3.one * Coordinate.sizeX;
			blocks[_point.x, _point.y].SetData(_parent, _point, blockInfo, _rate, _isEdit);
        }
    }

    /// <summary>
    /// An empty cell is a no-op. The handler's own Destroy runs first, then Unity's Destroy on its
    /// GameObject, which Unity defers to the end of the frame. The slot is cleared at once, so
    /// later scans in the same frame already see the cell as empty.
    /// </summary>
    public void BlockDestroy(Point point) {
        if(blocks[point.x, point.y] == null) {
            return;
        }
        blocks[point.x, point.y].Destroy();
        Destroy(blocks[point.x, point.y].gameObject);
        blocks[point.x, point.y] = null;
    }

    /// <summary>
    /// This mirrors BlockDestroy for the layer grid. Init calls it during teardown before the
    /// arrays are replaced.
    /// </summary>
    public void LayerDestroy(Point point) {
        if(Layers[point.x, point.y] == null) {
            return;
        }
        Layers[point.x, point.y].Destroy();
        Destroy(Layers[point.x, point.y].gameObject);
        Layers[point.x, point.y] = null;
    }
    /// <summary>
    /// Commits the target cell chosen by SetMovePoint into the block's own point. The grid array
    /// was already updated during SetMovePoint, so this call only brings the block's record up to
    /// date.
    /// </summary>
    public void SetBlock(BlockHandler block) {
        block.point = block.movePoint;
    }

    public List<BlockHandler> GetCombinationMatchBlock(BlockHandler block) {
        return CombinationMatch(block);
    }

    public List<BlockHandler> GetNormalMatchBlock(BlockHandler block) {
        return NormalMatch(block);
    }

    /// <summary>
    /// Scans column by column. For every extant DUST-type block on an open layer (not cage, trap or
    /// dust) that no earlier group has claimed, it runs NormalMatch. Groups of 2 or more are kept,
    /// and their members are marked so that each block lands in at most one group. Because
    /// NormalMatch accepts any touchable block of the same colour, a group that starts at a dust
    /// block can also hold normal blocks and fish bags.
    /// </summary>
    public List<List<BlockHandler>> GetCasCadeMatchBlock() {
        List<List<BlockHandler>> matchLists = new List<List<BlockHandler>>();
        List<BlockHandler> checkBlocks = new List<BlockHandler>();
        for(int i=0; i<Coordinate.width; i++) {
            for(int j=0; j<Coordinate.height; j++) {
                // checkBlocks is searched linearly, so the cost grows with the square of the
                // number of grouped blocks.
                if(IsExtantBlock(blocks[i, j]) && checkBlocks.FindIndex(item => item == blocks[i, j]) < 0) {
					if (layers [i, j] != null && layers [i, j].info.layerType != (int) LayerType.CAGE && layers [i, j].info.layerType != (int) LayerType.TRAP && layers [i, j].info.layerType != (int) LayerType.DUST && blocks[i, j].info.blockType == (int)BlockType.DUST) {
                        List<BlockHandler> normalMatch = NormalMatch(blocks[i, j]);
                        if(normalMatch.Count >= 2) {
                            matchLists.Add(normalMatch);
                            checkBlocks.AddRange(normalMatch);
                        }
                    }
                }
            }
        }
        return matchLists;
    }

    public List<BlockHandler> GetMatchSide(List<BlockHandler> matchblocks) {
		return MatchSide (matchblocks);
    }
		
    /// <summary>
    /// Chooses the blast shape from the item's detailType. Every pattern method puts the item block
    /// itself first in the list. A detailType that is not listed here returns an empty list, and
    /// then not even the block itself is included.
    /// </summary>
    public List<BlockHandler> GetItemMatchBlock(BlockHandler block) {
		List<BlockHandler> targetBlocks = new List<BlockHandler>();
		if (block.info.detailType == (int)BlockItem.COL) {
			targetBlocks = ColMatch(block);
		} else if (block.info.detailType == (int)BlockItem.ROW) {
			targetBlocks = RowMatch(block);
		} else if (block.info.detailType == (int)BlockItem.BOMB) {
			targetBlocks = BombMatch(block);
		} else if (block.info.detailType == (int)BlockItem.POP) {
			targetBlocks = PopMatch(block);
		} else if (block.info.detailType == (int)BlockItem.COLROW) {
			targetBlocks = ColrowMatch(block);
		} else if (block.info.detailType == (int)BlockItem.BIGCOLROW) {
			targetBlocks = BigcolrowMatch(block);
		} else if (block.info.detailType == (int)BlockItem.BIGBOMB) {
			targetBlocks = BigbombMatch(block);
		} else if (block.info.detailType == (int)BlockItem.EXTENDCOLROW) {
			targetBlocks = ExtendcolrowMatch(block);
		} else if (block.info.detailType == (int)BlockItem.EXTENDBOMB) {
			targetBlocks = ExtendbombMatch(block);
        } else if (block.info.detailType == (int)BlockItem.BIGPOP) {
            targetBlocks = BigpopMatch(block);
        }
		
		return targetBlocks;
    }
	
	/// <summary>
	/// DRILL hits only the touched block. COL, ROW and POP reuse the same shapes that item blocks
	/// use, and any other UseItem gives an empty list.
	/// </summary>
	public List<BlockHandler> GetUseItemMatchBlock(BlockHandler block, UseItem useItem) {
		List<BlockHandler> targetBlocks = new List<BlockHandler>();
		if (useItem == UseItem.DRILL) {
			targetBlocks.Add (block);
		} else if (useItem == UseItem.COL) {
			targetBlocks = ColMatch (block);
		} else if (useItem == UseItem.ROW) {
			targetBlocks = RowMatch (block);
		} else if (useItem == UseItem.POP) {
            targetBlocks = PopMatch (block);
		}
		return targetBlocks;
	}
    
    /// <summary>
    /// Flood-fills out from block across neighbouring COMPOSE blocks whose layer is present and is
    /// not cage, trap or dust. The start block is taken as it is, without that layer test. While it
    /// walks, it sorts the group members into pop, bomb and row-or-col tallies.
    /// </summary>
    public List<BlockHandler> GetItemCompose(BlockHandler block, bool isChangeState = true) {
        List<BlockHandler> composeBlocks = new List<BlockHandler>();
        composeBlocks.Add(block);
        List<BlockHandler> popBlocks = new List<BlockHandler>();
        List<BlockHandler> bombBlocks = new List<BlockHandler>();
        List<BlockHandler> colrowBlocks = new List<BlockHandler>();
        // composeBlocks grows while the loop runs, and the bound is read again on each pass, so
        // blocks appended here are visited in turn. This is what turns the loop into a
        // breadth-first fill.
        for(int i=0; i<composeBlocks.Count; i++) {
            if(composeBlocks[i].info.detailType == (int)BlockItem.POP) {
                popBlocks.Add(composeBlocks[i]);
            } else if(composeBlocks[i].info.detailType == (int)BlockItem.BOMB) {
                bombBlocks.Add(composeBlocks[i]);
            } else if(composeBlocks[i].info.detailType == (int)BlockItem.ROW) {
				colrowBlocks.Add(composeBlocks[i]);
			} else if(composeBlocks[i].info.detailType == (int)BlockItem.COL) {
				colrowBlocks.Add(composeBlocks[i]);
			}
            List<Point> neighborPoints = GetNeighborPoints(composeBlocks[i].point);
            for(int j=0; j<neighborPoints.Count; j++) {
                int x = neighborPoints[j].x;
                int y = neighborPoints[j].y;
                // Membership is tested by comparing GameObjects, so each block enters the group at
                // most once.
                if(IsExtantBlock(blocks[x, y]) && composeBlocks.FindIndex(item => item.gameObject == blocks[x, y].gameObject) < 0) {
                    if(blocks[x, y].info.blockType == (int)BlockType.COMPOSE) {
						if (layers [x, y] != null && layers [x, y].info.layerType != (int) LayerType.CAGE && layers [x, y].info.layerType != (int) LayerType.TRAP && layers [x, y].info.layerType != (int) LayerType.DUST ) {
							composeBlocks.Add(blocks[x, y]);
						}
                    }
                }
            }
        }
        // With two or more blocks in the group, the start block is promoted by the first rule that
        // fits, in this order: two pops, pop+bomb, pop+row/col, two bombs, bomb+row/col, two
        // row/col. For example, POP next to BOMB and COL gives pop 1, bomb 1, colrow 1, so
        // pop+bomb wins and the result is EXTENDBOMB. Results that involve a pop take the first
        // pop's colour, and the others keep the block's own colour. A group that fits no rule is
        // left unchanged.
        if(isChangeState) {
            if(composeBlocks.Count >= 2) {
                if(popBlocks.Count >= 2) {
                    block.info.blockColor = popBlocks[0].info.blockColor;
                    block.info.detailType = (int)BlockItem.BIGPOP;
                } else if(popBlocks.Count >= 1 && bombBlocks.Count >= 1) {
                    block.info.blockColor = popBlocks[0].info.blockColor;
                    block.info.detailType = (int)BlockItem.EXTENDBOMB;
                } else if(popBlocks.Count >= 1 && colrowBlocks.Count >= 1) {
                    block.info.blockColor = popBlocks[0].info.blockColor;
                    block.info.detailType = (int)BlockItem.EXTENDCOLROW;
                } else if(bombBlocks.Count >= 2) {
                    block.info.detailType = (int)BlockItem.BIGBOMB;
                } else if(bombBlocks.Count >= 1 && colrowBlocks.Count >= 1) {
                    block.info.detailType = (int)BlockItem.BIGCOLROW; 
                } else if(colrowBlocks.Count >= 2) {
                    block.info.detailType = (int)BlockItem.COLROW;    
                }   
            } 
        }
        return composeBlocks;
    }
	
	/// <summary>
	/// Runs the same walk and the same priority order as GetItemCompose but writes nothing. It
	/// returns the type the block would turn into. When no rule fits, or the group is a single
	/// block, it falls back to the block's current detailType.
	/// </summary>
	public BlockItem GetItemComposeType(BlockHandler block, bool isChangeState = true) {
        List<BlockHandler> composeBlocks = new List<BlockHandler>();
        composeBlocks.Add(block);
        List<BlockHandler> popBlocks = new List<BlockHandler>();
        List<BlockHandler> bombBlocks = new List<BlockHandler>();
        List<BlockHandler> colrowBlocks = new List<BlockHandler>();
        for(int i=0; i<composeBlocks.Count; i++) {
            if(composeBlocks[i].info.detailType == (int)BlockItem.POP) {
                popBlocks.Add(composeBlocks[i]);
            } else if(composeBlocks[i].info.detailType == (int)BlockItem.BOMB) {
                bombBlocks.Add(composeBlocks[i]);
            } else if(composeBlocks[i].info.detailType == (int)BlockItem.ROW) {
				colrowBlocks.Add(composeBlocks[i]);
			} else if(composeBlocks[i].info.detailType == (int)BlockItem.COL) {
				colrowBlocks.Add(composeBlocks[i]);
			}
            List<Point> neighborPoints = GetNeighborPoints(composeBlocks[i].point);
            for(int j=0; j<neighborPoints.Count; j++) {
                int x = neighborPoints[j].x;
                int y = neighborPoints[j].y;
                if(IsExtantBlock(blocks[x, y]) && composeBlocks.FindIndex(item => item.gameObject == blocks[x, y].gameObject) < 0) {
                    if(blocks[x, y].info.blockType == (int)BlockType.COMPOSE) {
						if (layers [x, y] != null && layers [x, y].info.layerType != (int) LayerType.CAGE && layers [x, y].info.layerType != (int) LayerType.TRAP && layers [x, y].info.layerType != (int) LayerType.DUST ) {
							composeBlocks.Add(blocks[x, y]);
						}
                    }
                }
            }
        }
        if(composeBlocks.Count >= 2) {
            if(popBlocks.Count >= 2) {
                return BlockItem.BIGPOP;
            } else if(popBlocks.Count >= 1 && bombBlocks.Count >= 1) {
                return BlockItem.EXTENDBOMB;
            } else if(popBlocks.Count >= 1 && colrowBlocks.Count >= 1) {
                return BlockItem.EXTENDCOLROW;
            } else if(bombBlocks.Count >= 2) {
                return BlockItem.BIGBOMB;
            } else if(bombBlocks.Count >= 1 && colrowBlocks.Count >= 1) {
                return BlockItem.BIGCOLROW; 
            } else if(colrowBlocks.Count >= 2) {
                return BlockItem.COLROW;    
            }   
        } 
        return (BlockItem)block.info.detailType;
    }

    /// <summary>
    /// Flood fill across four-way neighbours that have the same blockType, detailType and blockLife
    /// as the start block and sit on a layer that is present and is not cage, trap or dust. Colour
    /// is not compared. The start block is always included.
    /// </summary>
    List<BlockHandler> CombinationMatch(BlockHandler block) {
        List<BlockHandler> matches = new List<BlockHandler>();
        matches.Add(block);
        for(int i=0; i<matches.Count; i++) {
            List<Point> neighborPoints = GetNeighborPoints(matches[i].point);
            for(int j=0; j<neighborPoints.Count; j++) {
                int x = neighborPoints[j].x;
                int y = neighborPoints[j].y;
                if(IsExtantBlock(blocks[x, y]) && matches.FindIndex(item => item.gameObject == blocks[x, y].gameObject) < 0) {
                    if(blocks[x, y].info.blockType == block.info.blockType && blocks[x, y].info.detailType == block.info.detailType  && blocks[x, y].info.blockLife == block.info.blockLife) {
						if (layers [x, y] != null && layers [x, y].info.layerType != (int) LayerType.CAGE && layers [x, y].info.layerType != (int) LayerType.TRAP && layers [x, y].info.layerType != (int) LayerType.DUST && layers[x, y] != null && layers [x, y].info.layerType != (int) LayerType.CAGE) {
                            matches.Add(blocks[x, y]);
                        }
                    }
                }
            }   
        }
        return matches;
    }

    /// <summary>
    /// Flood fill of same-coloured touchable blocks (see IsVaildNormalTouchBlock) that are at rest
    /// (moveType NORMAL) and whose layer is present and is not cage, trap, dust or lock. The start
    /// block is added without being tested, so the result always holds at least one block. Callers
    /// treat a count of 2 or more as a real match.
    /// </summary>
    List<BlockHandler> NormalMatch(BlockHandler block) {
        List<BlockHandler> matches = new List<BlockHandler>();
        matches.Add(block);
        for(int i=0; i<matches.Count; i++) {
            List<Point> neighborPoints = GetNeighborPoints(matches[i].point);
            for(int j=0; j<neighborPoints.Count; j++) {
                int x = neighborPoints[j].x;
                int y = neighborPoints[j].y;
                if(IsExtantBlock(blocks[x, y]) && blocks[x, y].moveType == BlockMoveType.NORMAL && matches.FindIndex(item => item.gameObject == blocks[x, y].gameObject) < 0) {
                    // Every candidate is compared with the start block's colour, not with the
                    // member it touches. Since all members share that colour, the two come to the
                    // same thing.
                    if(blocks[x, y].info.blockColor == block.info.blockColor && IsVaildNormalTouchBlock(blocks[x, y].info)) {
						if (layers [x, y] != null && layers [x, y].info.layerType != (int) LayerType.CAGE && layers [x, y].info.layerType != (int) LayerType.TRAP && layers [x, y].info.layerType != (int) LayerType.DUST && layers [x, y].info.layerType != (int) LayerType.LOCK) {
							matches.Add(blocks[x, y]);
						}
                    }
                }
            }
        }
        return matches;
    }
	
	/// <summary>
	/// Gathers the blocks around a match that the match also affects, such as neighbouring
	/// obstacles. For each member, each of its four neighbours is checked. Cells holding an extant
	/// COMPOSE block, and trap or dust layers, are skipped. Otherwise the neighbour's layer and
	/// crush type decide whether it joins. Some crush types join whatever the colour, and others
	/// only when their colour equals that of the member they border.
	/// </summary>
	List<BlockHandler> MatchSide(List<BlockHandler> matchblocks) {
		List<BlockHandler> matches = new List<BlockHandler>();
		// A "match" of fewer than 2 blocks affects nothing around it, so the result is an empty
		// list.
		if (matchblocks.Count >= 2) {
			for (int i = 0; i < matchblocks.Count; i++) {
				List<Point> neighborPoints = GetNeighborPoints (matchblocks[i].point);
				for (int j = 0; j < neighborPoints.Count; j++) {
					int x = neighborPoints [j].x;
					int y = neighborPoints [j].y;
					if (IsExtantBlock (blocks [x, y]) && blocks[x, y].info.blockType == (int)BlockType.COMPOSE) {
						continue;
					}
					if (layers [x, y] != null && layers [x, y].info.layerType == (int)LayerType.TRAP) {
                        continue;
					}
					if (layers [x, y] != null && layers [x, y].info.layerType == (int)LayerType.DUST) {
						continue;
					}
					// A neighbour under a lock layer joins whatever its block type. The test that
					// follows reads that cell's GameObject, so it relies on the locked cell
					// holding a block.
					if (layers [x, y] != null && layers [x, y].info.layerType == (int)LayerType.LOCK && matches.FindIndex(item => item.gameObject == blocks [x, y].gameObject) < 0) {
						matches.Add (blocks [x, y]);
					} else if (IsExtantBlock (blocks [x, y]) && matches.FindIndex (item => item.gameObject == blocks [x, y].gameObject) < 0 && IsVaildMatchCageSide (blocks [x, y], layers [x, y])) {
						if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.OZ_11) {
							matches.Add (blocks[x, y]);
                        } else if (blocks[x, y].info.blockType == (int)BlockType.CRUSH && blocks[x, y].info.detailType == (int)BlockCrush.OZ_12) {
                            matches.Add(blocks[x, y]);
                        }
                        else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.blockColor == matchblocks [i].info.blockColor && blocks [x, y].info.detailType == (int)BlockCrush.OZ_16) {
							matches.Add (blocks [x, y]);
						}
						else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.blockColor == matchblocks [i].info.blockColor && blocks [x, y].info.detailType == (int)BlockCrush.TWO_BY_TWO_ROOT) {
							// When a 2x2 piece's root is hit by a same-coloured member, the OZ_16
							// anchor returned by GetTwoByTwoRoot is added in its place, and only
							// once even when several cells of the piece are hit.
							BlockHandler colorPotionHandler = GetTwoByTwoRoot(blocks[x, y].point, (int)BlockType.CRUSH, (int)BlockCrush.OZ_16);
							if (matches.FindIndex (item => item == colorPotionHandler) < 0) {
								matches.Add (colorPotionHandler);
							}
						} 
						else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.FOUR_BY_FOUR_ROOT) {
							matches.Add (blocks[x, y]);
						}
						else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.FIVE_BY_FIVE_ROOT) {
							matches.Add (blocks[x, y]);
						}
						else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.MAGIC_BALL) {
							matches.Add (blocks[x, y]);
						} else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.CONCHSHELL) {
							matches.Add (blocks[x, y]);
						} else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.COLOR_POP) {
							matches.Add (blocks[x, y]);
						} else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.ICECREAM) {
							matches.Add (blocks[x, y]);
						} else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.ROLLINGPIN) {
							matches.Add (blocks[x, y]);
						} else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.STRAW) {
							matches.Add (blocks[x, y]);
						} else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.CHOCO_POT) {
							if (blocks [x, y].info.blockColor == matchblocks [i].info.blockColor) {
								matches.Add (blocks[x, y]);
							}
						} else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.JAM) {
							matches.Add (blocks[x, y]);
						} else if (layers [x, y] != null && layers [x, y].info.layerType == (int)LayerType.CAGE && blocks [x, y].info.blockColor == matchblocks [i].info.blockColor) {
							matches.Add (blocks[x, y]);
						} else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.WATERMELON_ICE) {
							matches.Add (blocks[x, y]);
						} else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.HEART) {
							// A HEART joins if it has life left, if it has the member's colour, or
							// if it has no colour.
							if(blocks[x, y].info.blockLife > 0 || blocks[x, y].info.blockColor == matchblocks[i].info.blockColor || blocks[x, y].info.blockColor == (int)BlockColor.NONE) {
                                matches.Add(blocks[x, y]);
                                continue;
                            }
						} else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.ROLLING_PIN_ROUND_LOLLIPOP) {
							matches.Add (blocks[x, y]);
						}
						else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.CRUSH_ICE) {
							matches.Add (blocks[x, y]);
						}
						else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.OZ_36) {
							matches.Add (blocks[x, y]);
						}
						else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.BUTTER_FLY) {
							matches.Add (blocks[x, y]);
						} else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.OZ_39) {
							matches.Add (blocks[x, y]);
						} else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.OZ_17) {
							if (blocks [x, y].info.blockColor == matchblocks [i].info.blockColor) {
								matches.Add (blocks[x, y]);
							}
						} else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.MANDRAKE) { 
							matches.Add (blocks[x, y]);
						} else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.CRYSTAL) { 
							matches.Add (blocks[x, y]);
						} else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.ROUND_LOLLIPOP) {
							matches.Add (blocks[x, y]);
						} else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.LOTUS_POD && blocks [x, y].info.blockColor == matchblocks [i].info.blockColor) { 
							matches.Add (blocks[x, y]);
						} else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.OZ_21) {
							matches.Add (blocks[x, y]);
                        } else if (blocks[x, y].info.blockType == (int)BlockType.CRUSH && blocks[x, y].info.detailType == (int)BlockCrush.OZ_22) {
                            matches.Add(blocks[x, y]);
                        }
				} else if (IsExtantBlock (blocks [x, y])) {
					if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.OZ_11) {
						matches.Add (blocks[x, y]);
					} else if (blocks [x, y].info.blockType == (int)BlockType.CRUSH && blocks [x, y].info.detailType == (int)BlockCrush.OZ_12) {
                        matches.Add(blocks[x, y]);
                    }
                }
            }
        }
		}
		return matches;
	}

	/// <summary>
	/// Only a cage layer can reject a block: a crush block in a cage is rejected unless it is a
	/// FISSH_BAG. Every block outside a cage passes, as does a caged non-crush block.
	/// </summary>
	bool IsVaildMatchCageSide(BlockHandler block, LayerHandler layer) {
		if (layer != null && layer.info.layerType == (int)LayerType.CAGE) {
			if (block.info.blockType == (int)BlockType.CRUSH && block.info.detailType == (int)BlockCrush.FISSH_BAG) {
				return true;
			}
			if (block.info.blockType == (int)BlockType.CRUSH) {
				return false;
			}
		}
		return true;
	}
	
	
    /// <summary>
    /// Covers the whole column at the block's x. Any extant block that IsVaildItemCrushBlock
    /// accepts joins, and the block itself is not added again.
    /// </summary>
    List<BlockHandler> ColMatch(BlockHandler block) {
        List<BlockHandler> matches = new List<BlockHandler>();
        matches.Add(block);
        for(int j=0; j<Coordinate.height; j++) {
            if(IsExtantBlock(blocks[block.point.x, j]) && block != blocks[block.point.x, j] && IsVaildItemCrushBlock(new Point(block.point.x, j))) {
                matches.Add(blocks[block.point.x, j]);
            }
        }
        return matches;
    }

    /// <summary>
    /// Covers the whole row at the block's y, with the same filters as ColMatch.
    /// </summary>
    List<BlockHandler> RowMatch(BlockHandler block) {
        List<BlockHandler> matches = new List<BlockHandler>();
        matches.Add(block);
        for(int i=0; i<Coordinate.width; i++) {
            if(IsExtantBlock(blocks[i, block.point.y]) && block != blocks[i, block.point.y] && IsVaildItemCrushBlock(new Point(i, block.point.y))) {
                matches.Add(blocks[i, block.point.y]);
            }
        }
        return matches;
    }

    /// <summary>
    /// A 3x3 square around the block, clipped at the board edges. At corner (0,0) only four cells
    /// lie on the board, so at most three other blocks join.
    /// </summary>
    List<BlockHandler> BombMatch(BlockHandler block) {
        List<BlockHandler> matches = new List<BlockHandler>();
        matches.Add(block);
		int i = block.point.x;
        int j = block.point.y;
		for (int x = -1; x <= 1; x++) {
			for (int y = -1; y <= 1; y++) {
				if (i + x >= 0 && i + x < Coordinate.width && j + y >= 0 && j + y < Coordinate.height && IsExtantBlock (blocks [i + x, j + y]) && block != blocks [i + x, j + y] && IsVaildItemCrushBlock(new Point(i + x, j + y))) {
					matches.Add (blocks [i + x, j + y]);
				}
			}
		}
        return matches;
    }

    /// <summary>
    /// A 7x7 square (offsets -3..3) clipped at the edges. At most 48 other blocks join around the
    /// centre.
    /// </summary>
    List<BlockHandler> BigbombMatch(BlockHandler block) {
        List<BlockHandler> matches = new List<BlockHandler>();
        matches.Add(block);
        int i = block.point.x;
        int j = block.point.y;
        for(int x = -3; x <= 3; x++) {
            for(int y = -3; y <= 3; y++) {
                if(i + x >= 0 && i + x < Coordinate.width && j + y >= 0 && j + y < Coordinate.height && IsExtantBlock(blocks[i + x, j + y]) && block != blocks[i + x, j + y] && IsVaildItemCrushBlock(new Point(i + x, j + y))) {
                    matches.Add(blocks[i + x, j + y]);
                }
            }
        }
        return matches;
    }

	/// <summary>
	/// Board-wide: every touchable block (NORMAL, DUST or FISSH_BAG) that has the item's colour and
	/// that IsVaildItemCrushBlock accepts.
	/// </summary>
	List<BlockHandler> PopMatch(BlockHandler block) {
		List<BlockHandler> matches = new List<BlockHandler>();
		matches.Add(block);
		for (int i = 0; i < Coordinate.width; i++) {
			for (int j = 0; j < Coordinate.height; j++) {
				if (IsExtantBlock (blocks [i, j]) && block != blocks [i, j]) {
					if (block.info.blockColor == blocks [i, j].info.blockColor) {
						if (blocks [i, j].info.blockType == (int)BlockType.NORMAL || blocks [i, j].info.blockType == (int)BlockType.DUST || (blocks [i, j].info.blockType == (int)BlockType.CRUSH && blocks [i, j].info.detailType == (int)BlockCrush.FISSH_BAG)) {
							if (IsVaildItemCrushBlock(new Point(i, j))) {
								matches.Add (blocks [i, j]);
							}
						}
					}
				}
			}
		}
		return matches;
	}

    /// <summary>
    /// The column pass followed by the row pass. The only cell the two share is the block's own,
    /// and both passes skip it, so no block is listed twice.
    /// </summary>
    List<BlockHandler> ColrowMatch(BlockHandler block) {
        List<BlockHandler> matches = new List<BlockHandler>();
        matches.Add(block);
        for(int j=0; j<Coordinate.height; j++) {
            if(IsExtantBlock(blocks[block.point.x, j]) && block != blocks[block.point.x, j] && IsVaildItemCrushBlock(new Point(block.point.x, j))) {
                matches.Add(blocks[block.point.x, j]);
            }
        }
        for(int i = 0; i < Coordinate.width; i++) {
            if(IsExtantBlock(blocks[i, block.point.y]) && block != blocks[i, block.point.y] && IsVaildItemCrushBlock(new Point(i, block.point.y))) {
                matches.Add(blocks[i, block.point.y]);
            }
        }
        return matches;
    }

    /// <summary>
    /// Three columns (x-1..x+1) and three rows (y-1..y+1), skipping any offset that falls off the
    /// board. The nine cells where these lines cross are found by a column pass and again by a row
    /// pass. For example, (x+1, y+1) appears twice in the list.
    /// </summary>
    List<BlockHandler> BigcolrowMatch(BlockHandler block) {
        List<BlockHandler> matches = new List<BlockHandler>();
        matches.Add(block);
        for(int i=-1; i<=1; i++) {
            for(int j=0; j<Coordinate.height; j++) {
                if(block.point.x + i >= 0 && block.point.x + i < Coordinate.width &&
                   IsExtantBlock(blocks[block.point.x + i, j]) && block != blocks[block.point.x + i, j] && IsVaildItemCrushBlock(new Point(block.point.x + i, j))){
                    matches.Add(blocks[block.point.x + i, j]);
                }

            }
            for(int k = 0; k < Coordinate.width; k++) {
                if(block.point.y + i >= 0 && block.point.y + i < Coordinate.height && 
                  IsExtantBlock(blocks[k, block.point.y + i]) && block != blocks[k, block.point.y + i] && IsVaildItemCrushBlock(new Point(k, block.point.y + i))) {
                    matches.Add(blocks[k, block.point.y + i]);
                }
            }
        }
        return matches;
    }

    /// <summary>
    /// Board-wide over touchable blocks of the item's colour. Each one is turned into a COMPOSE
    /// block, rebuilt in place through CreateBlock and added. Random.Range(0, 2) with ints returns
    /// 0 or 1, so each block becomes COL or ROW with even odds. The board is changed before the
    /// caller sees the list.
    /// </summary>
    List<BlockHandler> ExtendcolrowMatch(BlockHandler block) {
        List<BlockHandler> matches = new List<BlockHandler>();
        matches.Add(block);
        for(int i = 0; i < Coordinate.width; i++) {
            for(int j = 0; j < Coordinate.height; j++) {
                if(IsExtantBlock(blocks[i, j]) && block != blocks[i, j]) {
                    if(block.info.blockColor == blocks[i, j].info.blockColor) {
                        if(blocks[i, j].info.blockType == (int)BlockType.NORMAL || blocks[i, j].info.blockType == (int)BlockType.DUST || (blocks[i, j].info.blockType == (int)BlockType.CRUSH && blocks[i, j].info.detailType == (int)BlockCrush.FISSH_BAG)) {
                            if(IsVaildItemCrushBlock(new Point(i, j))) {
                                Debug.Log(i + ":" + j);
                                blocks[i, j].info.blockType = (int)BlockType.COMPOSE;
                                blocks[i, j].info.detailType = Random.Range(0, 2) == 0 ? (int)BlockItem.COL : (int)BlockItem.ROW;
                                CreateBlock(blocks[i, j].parent, blocks[i, j].point, blocks[i, j].info, blocks[i, j].rate);
                                matches.Add(blocks[i, j]);
                            }
                        }
                    }
                }
            }
        }
        return matches;
    }

    /// <summary>
    /// Like ExtendcolrowMatch, but every same-coloured touchable block becomes a COMPOSE BOMB.
    /// </summary>
    List<BlockHandler> ExtendbombMatch(BlockHandler block) {
        List<BlockHandler> matches = new List<BlockHandler>();
        matches.Add(block);
        for(int i = 0; i < Coordinate.width; i++) {
            for(int j = 0; j < Coordinate.height; j++) {
                if(IsExtantBlock(blocks[i, j]) && block != blocks[i, j]) {
                    if(block.info.blockColor == blocks[i, j].info.blockColor) {
                        if(blocks[i, j].info.blockType == (int)BlockType.NORMAL || blocks[i, j].info.blockType == (int)BlockType.DUST || (blocks[i, j].info.blockType == (int)BlockType.CRUSH && blocks[i, j].info.detailType == (int)BlockCrush.FISSH_BAG)) {
                            if(IsVaildItemCrushBlock(new Point(i, j))) {
                                blocks[i, j].info.blockType = (int)BlockType.COMPOSE;
                                blocks[i, j].info.detailType = (int)BlockItem.BOMB;
                                CreateBlock(blocks[i, j].parent, blocks[i, j].point, blocks[i, j].info, blocks[i, j].rate);
                                matches.Add(blocks[i, j]);
                            }
                        }
                    }
                }
            }
        }
        return matches;
    }

    /// <summary>
    /// Hits every extant block on the board that IsVaildItemCrushBlock accepts, whatever its colour
    /// or type.
    /// </summary>
    List<BlockHandler> BigpopMatch(BlockHandler block) {
        List<BlockHandler> matches = new List<BlockHandler>();
        matches.Add(block);
        for(int i = 0; i < Coordinate.width; i++) {
            for(int j = 0; j < Coordinate.height; j++) {
                if(IsExtantBlock(blocks[i, j]) && block != blocks[i, j] && IsVaildItemCrushBlock(new Point(i, j))) {
                    matches.Add(blocks[i, j]);
                }
            }
        }
        return matches;
    }

    /// <summary>
    /// The list starts with the centre layer, which may be null. It then takes each layer of type
    /// NONE in the clipped 3x3 square. That loop includes the (0,0) offset, so a NONE centre is
    /// listed twice.
    /// </summary>
    public List<LayerHandler> GetNeighborLayers(Point point) {
        int i = point.x;
        int j = point.y;
       List<LayerHandler> neighborLayer = new List<LayerHandler>();
        neighborLayer.Add(layers[i, j]);
        for(int x=-1; x<=1; x++) {
            for(int y=-1; y<=1; y++) {
                if(i + x >= 0 && i + x < Coordinate.width &&
                   j + y >= 0 && j + y < Coordinate.height && layers[i + x, j + y] != null && 
                   layers[i + x, j + y].info.layerType == (int)LayerType.NONE) {
                    neighborLayer.Add(layers[i + x, j + y]);
                }
            }
        }
        return neighborLayer;
    }

    /// <summary>
    /// Returns every layer on the board that IsVaildMoveBubble accepts as a target.
    /// </summary>
    public List<LayerHandler> GetTargetPotionBubbles() {
        List<LayerHandler> neighborLayer = new List<LayerHandler>();   
        for(int i = 0; i < Coordinate.width; i++) {
            for(int j = 0; j < Coordinate.height; j++) {
                if(IsVaildMoveBubble(new Point(i, j))) {
                    neighborLayer.Add(layers[i, j]); 
                }
            }
        }
        return neighborLayer; 
    }

    /// <summary>
    /// Starts with the centre layer, then adds every qualifying cell in the clipped 3x3 square. A
    /// centre that qualifies is therefore listed twice.
    /// </summary>
    public List<LayerHandler> GetTargetBathBubbles(Point point) {
        int i = point.x;
        int j = point.y;
        List<LayerHandler> neighborLayer = new List<LayerHandler>();
        neighborLayer.Add(layers[i, j]);
        for(int x = -1; x <= 1; x++) {
            for(int y = -1; y <= 1; y++) {
                if(i + x >= 0 && i + x < Coordinate.width && j + y >= 0 && j + y < Coordinate.height && IsVaildMoveBubble(new Point(i + x, j + y))) {
                    neighborLayer.Add(layers[i + x, j + y]);
                }
            }
        }
        return neighborLayer;
    }

    /// <summary>
    /// True while any extant block has a moveType other than NORMAL, meaning the board has not
    /// settled yet.
    /// </summary>
    public bool IsMovingBlock() {
        for(int i = 0; i < Coordinate.width; i++) {
            for(int j = 0; j < Coordinate.height; j++) {
                if(IsExtantBlock(blocks[i, j]) && blocks[i, j].moveType != BlockMoveType.NORMAL) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A cell can receive a bubble only when it has a layer of type NONE, holds none of the large
    /// or anchored block types listed below, and its layer has no action under way.
    /// </summary>
    bool IsVaildMoveBubble(Point point) {
        int i = point.x;
        int j = point.y;
        if(layers[i, j] == null) {
            return false;
        }
        if(layers[i, j].info.layerType != (int)LayerType.NONE) {
            return false;
        }
        if(blocks[i, j] != null && blocks[i, j].info.blockType == (int)BlockType.ONE && blocks[i, j].info.detailType == (int)BlockOne.CHERRY_GOLD) {
            return false;
        }
        if(blocks[i, j] != null && blocks[i, j].info.blockType == (int)BlockType.ONE && blocks[i, j].info.detailType == (int)BlockOne.CHERRY_SYRUP) {
            return false;
        }
		if (blocks [i, j] != null && blocks[i, j].info.blockType == (int)BlockType.CRUSH && blocks[i, j].info.detailType == (int)BlockCrush.WATERMELON_ICE) {
			return false;
		}
		if (blocks [i, j] != null && blocks[i, j].info.blockType == (int)BlockType.CRUSH && blocks[i, j].info.detailType == (int)BlockCrush.ROLLING_PIN_CANDY) {
            return false;
        }
        if (blocks[i, j] != null && blocks[i, j].info.blockType == (int)BlockType.CRUSH && blocks[i, j].info.detailType == (int)BlockCrush.ROLLING_PIN_JAM) {
            return false;
        }
        if (blocks[i, j] != null && blocks[i, j].info.blockType == (int)BlockType.CRUSH && blocks[i, j].info.detailType == (int)BlockCrush.OZ_21) {
			return false;
		}
		if (blocks [i, j] != null && blocks[i, j].info.blockType == (int)BlockType.CRUSH && blocks[i, j].info.detailType == (int)BlockCrush.FOUR_BY_FOUR_ROOT) {
            return false;
        }
        if (blocks[i, j] != null && blocks[i, j].info.blockType == (int)BlockType.CRUSH && blocks[i, j].info.detailType == (int)BlockCrush.FIVE_BY_FIVE_ROOT) {
            return false;
        }
		if (blocks [i, j] != null && blocks[i, j].info.blockType == (int)BlockType.CRUSH && blocks[i, j].info.detailType == (int)BlockCrush.OZ_16) {
			return false;
		}
		if (blocks [i, j] != null && blocks[i, j].info.blockType == (int)BlockType.CRUSH && blocks[i, j].info.detailType == (int)BlockCrush.TWO_BY_TWO_ROOT) {
			return false;
		}
        if (blocks[i, j] != null && blocks[i, j].info.blockType == (int)BlockType.CRUSH && blocks[i, j].info.detailType == (int)BlockCrush.OZ_11) {
			return false;
		}
        if (blocks[i, j] != null && blocks[i, j].info.blockType == (int)BlockType.CRUSH && blocks[i, j].info.detailType == (int)BlockCrush.OZ_12) {
            return false;
        }
        // After the block-type exclusions, the result depends only on layerAction. An empty cell
        // and an occupied cell both pass when no layer action is running.
        if (blocks[i, j] == null && layers[i, j].layerAction == LayerAction.NONE) {
            return true;
        }
        if (layers[i, j].layerAction != LayerAction.NONE) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Counts cells that are BUBBLE layers or that have a BUBBLE action under way. A cell with both
    /// counts once.
    /// </summary>
    public int GetBubbleCount() {
        int result = 0;
        for(int i = 0; i < Coordinate.width; i++) {
            for(int j = 0; j < Coordinate.height; j++) {
                if(layers[i, j] != null) {
                    if(layers[i, j].info.layerType == (int)LayerType.BUBBLE || layers[i, j].layerAction == LayerAction.BUBBLE) {
                        result++;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns every extant NORMAL block, whatever its layer or colour.
    /// </summary>
    public List<BlockHandler> GetTargetMoveMagicballs() {
        List<BlockHandler> targetMagicballs = new List<BlockHandler>();
        for(int i = 0; i < Coordinate.width; i++) {
            for(int j = 0; j < Coordinate.height; j++) {
                if(IsExtantBlock(blocks[i, j]) && blocks[i, j].info.blockType == (int)BlockType.NORMAL) {
                    targetMagicballs.Add(blocks[i, j]);
                }
            }
        }
        return targetMagicballs;
    }

    public int GetMagicBallCount() {
        int magicBallCount = 0;
        for(int i = 0; i < Coordinate.width; i++) {
            for(int j = 0; j < Coordinate.height; j++) {
                if(IsExtantBlock(blocks[i, j]) && blocks[i, j].info.blockType == (int)BlockType.CRUSH &&  blocks[i, j].info.detailType == (int)BlockCrush.MAGIC_BALL) {
                    magicBallCount++;
                }
            }
        }
        return magicBallCount;
    }

	/// <summary>
	/// The layer is checked before the block, so cage and lock cells return true even for types
	/// that are rejected elsewhere, such as ONE or JAM. Trap and dust cells never take an item hit.
	/// Beyond that, ONE blocks, JAM and OZ_38 are rejected. When the layer is not cage or lock, the
	/// block is read, so callers run IsExtantBlock first.
	/// </summary>
	bool IsVaildItemCrushBlock(Point point) {
		int i = point.x;
		int j = point.y;
		if (layers [i, j] != null && layers [i, j].info.layerType == (int)LayerType.CAGE) {
			return true;
		}
        if (layers[i, j] != null && layers[i, j].info.layerType == (int)LayerType.LOCK) {
            return true;
        }
        if (layers [i, j] != null && layers[i, j].info.layerType == (int)LayerType.TRAP) {
			return false;
		}
		if (layers [i, j] != null && layers [i, j].info.layerType == (int)LayerType.DUST) {
			return false;
		}
		
		if (blocks[i, j].info.blockType == (int)BlockType.ONE) {
			return false;
		}
		
		if (blocks [i, j].info.blockType == (int)BlockType.CRUSH && blocks[i, j].info.detailType == (int)BlockCrush.JAM) {
			return false;
		}

		if (blocks [i, j].info.blockType == (int)BlockType.CRUSH && blocks[i, j].info.detailType == (int)BlockCrush.OZ_38) {
			return false;
		}
		
		return true;
	}
	
    /// <summary>
    /// For each column, looks at the cell with the smallest y that has a layer. That is where a
    /// fall in SetMovePoint ends. It collects a CHERRY or CHERRY_GOLD block of type ONE found there
    /// if the block is at rest and its layer is neither cage nor lock.
    /// </summary>
    public List<BlockHandler> GetFinalSinker() {
        List<BlockHandler> sinkerBlocks = new List<BlockHandler>();
        for(int x = 0; x < Coordinate.width; x++) {
            int y = GetFinalY(x);
            if(IsExtantBlock(blocks[x, y]) && blocks[x, y].info.blockType == (int)BlockType.ONE) {
                if(blocks[x, y].info.detailType == (int)BlockOne.CHERRY || blocks[x, y].info.detailType == (int)BlockOne.CHERRY_GOLD) {
                    if(blocks[x, y].moveType == BlockMoveType.NORMAL && Layers[x, y].info.layerType != (int)LayerType.CAGE && Layers[x, y].info.layerType != (int)LayerType.LOCK) {
                        sinkerBlocks.Add(blocks[x, y]);
                    }
                }
            }
        }
		return sinkerBlocks;
    }

    /// <summary>
    /// A column with no layers at all returns 0. blocks[x, 0] is then null, so GetFinalSinker skips
    /// that column.
    /// </summary>
    private int GetFinalY(int x) {
        for(int i=0; i<Coordinate.height; i++) {
            if(layers[x, i] != null) {
                return i;
            }
        }
        return 0;
    }
	
	/// <summary>
	/// Works in two passes. The first finds idle CONCHSHELL blocks on layers that are not cage,
	/// lock, dust or trap. The second collects their four-way neighbour cells that hold a NORMAL
	/// block, or that are empty but have a layer. Points already collected are filtered out with
	/// Point ==.
	/// </summary>
	public List<Point> GetIceNeighbor() {
		List<Point> iceBlocks = new List<Point>();
		for (int i = 0; i < Coordinate.width; i++) {
			for (int j = 0; j < Coordinate.height; j++) {
				if (IsExtantBlock (blocks [i, j]) && blocks[i,j].info.blockType == (int)BlockType.CRUSH && blocks[i, j].info.detailType == (int)BlockCrush.CONCHSHELL && layers[i, j].info.layerType != (int)LayerType.CAGE && layers[i, j].info.layerType != (int)LayerType.LOCK && layers[i, j].info.layerType != (int)LayerType.DUST && layers[i, j].info.layerType != (int)LayerType.TRAP && blocks[i, j].action == BlockAction.NONE) {
					iceBlocks.Add (new Point (i, j));
				}
			}
		}
		List<Point> resultPoints = new List<Point>();
		for (int i = 0; i < iceBlocks.Count; i++) {
			List<Point> neighborPoints = GetNeighborPoints (iceBlocks[i]);
			for (int j = 0; j < neighborPoints.Count; j++) {
				int x = neighborPoints [j].x;
				int y = neighborPoints [j].y;
				Point point = new Point (x, y);
				if (IsExtantBlock (blocks [x, y]) && resultPoints.FindIndex (item => item == point) < 0 && blocks [x, y].info.blockType == (int)BlockType.NORMAL) {
					resultPoints.Add (new Point (x, y));
				} else if (blocks [x, y] == null && layers[x, y] != null && resultPoints.FindIndex (item => item == point) < 0) {
					resultPoints.Add (new Point (x, y));
				}
			}
		}
		return resultPoints;
	}

	/// <summary>
	/// Every idle (action NONE) FISSH_BAG crush block on the board.
	/// </summary>
	public List<BlockHandler> GetChameleon(){
		List<BlockHandler> blockHandlers = new List<BlockHandler>();
		for (int i = 0; i < Coordinate.width; i++) {
			for (int j = 0; j < Coordinate.height; j++) {
				if (IsExtantBlock (blocks [i, j]) && blocks [i, j].info.blockType == (int)BlockType.CRUSH && blocks [i, j].info.detailType == (int)BlockCrush.FISSH_BAG && blocks[i, j].action == BlockAction.NONE) {
					blockHandlers.Add (blocks [i, j]);
				}
			}
		}
		return blockHandlers;
	}
	
	/// <summary>
	/// Every idle LOTUS_POD crush block on the board.
	/// </summary>
	public List<BlockHandler> GetColorPot(){
		List<BlockHandler> blockHandlers = new List<BlockHandler>();
		for (int i = 0; i < Coordinate.width; i++) {
			for (int j = 0; j < Coordinate.height; j++) {
				if (IsExtantBlock (blocks [i, j]) && blocks [i, j].info.blockType == (int)BlockType.CRUSH && blocks [i, j].info.detailType == (int)BlockCrush.LOTUS_POD && blocks[i, j].action == BlockAction.NONE) {
					blockHandlers.Add (blocks [i, j]);
				}
			}
		}
		return blockHandlers;
	}
	
	/// <summary>
	/// MANDRAKE blocks whose mandrakeStatus is still NONE. SetInitAction resets that status.
	/// </summary>
	public List<BlockHandler> GetNotChangeMandrake() {
		List<BlockHandler> blockHandlers = new List<BlockHandler>();
		for (int i = 0; i < Coordinate.width; i++) {
			for (int j = 0; j < Coordinate.height; j++) {
				if (IsExtantBlock (blocks [i, j]) && blocks [i, j].info.blockType == (int)BlockType.CRUSH && blocks [i, j].info.detailType == (int)BlockCrush.MANDRAKE && blocks[i, j].mandrakeStatus == MandrakeStatus.NONE) {
					blockHandlers.Add (blocks [i, j]);
				}
			}
		}
		return blockHandlers;
	}
	
	/// <summary>
	/// CRYSTAL blocks whose crystalStatus is still NONE. SetInitAction resets that status as well.
	/// </summary>
	public List<BlockHandler> GetNotChangeCrystal() {
		List<BlockHandler> blockHandlers = new List<BlockHandler>();
		for (int i = 0; i < Coordinate.width; i++) {
			for (int j = 0; j < Coordinate.height; j++) {
				if (IsExtantBlock (blocks [i, j]) && blocks [i, j].info.blockType == (int)BlockType.CRUSH && blocks [i, j].info.detailType == (int)BlockCrush.CRYSTAL && blocks[i, j].crystalStatus == CrystalStatus.NONE) {
					blockHandlers.Add (blocks [i, j]);
				}
			}
		}
		return blockHandlers;
	}
	
	/// <summary>
	/// Idle NORMAL blocks on any layer.
	/// </summary>
	public List<BlockHandler> GetNormalBlock(){
		List<BlockHandler> blockHandlers = new List<BlockHandler>();
		for (int i = 0; i < Coordinate.width; i++) {
			for (int j = 0; j < Coordinate.height; j++) {
				if (IsExtantBlock (blocks [i, j]) && blocks [i, j].info.blockType == (int)BlockType.NORMAL && blocks[i, j].action == BlockAction.NONE) {
					blockHandlers.Add (blocks [i, j]);
				}
			}
		}
		return blockHandlers;
	}
	
	/// <summary>
	/// BUTTERFLY blocks whatever their action, unlike the other scans here.
	/// </summary>
	public List<BlockHandler> GetButterfly() {
		List<BlockHandler> blockHandlers = new List<BlockHandler>();
		for (int i = 0; i < Coordinate.width; i++) {
			for (int j = 0; j < Coordinate.height; j++) {
				if (IsExtantBlock (blocks [i, j]) && blocks [i, j].info.blockType == (int)BlockType.CRUSH && blocks [i, j].info.detailType == (int)BlockCrush.BUTTER_FLY) {
					blockHandlers.Add (blocks [i, j]);
				}
			}
		}
		return blockHandlers;
	}

	/// <summary>
	/// Checks the three cells that can hold a matching anchor for the cell at p, in a fixed order,
	/// and returns the first match or null. For p = (3,4) it checks (2,4), then (2,3), then (3,3).
	/// </summary>
	public BlockHandler GetTwoByTwoRoot(Point p, int type, int detailType) {
		BlockHandler targetBlock = null;
		// left
		if (p.x - 1 >= 0 && Blocks [p.x - 1, p.y] != null && Blocks [p.x - 1, p.y].info.blockType == type && Blocks [p.x - 1, p.y].info.detailType == detailType) {
			targetBlock = Blocks [p.x - 1, p.y];
		}
		// left up
		else if (p.x - 1 >= 0 && p.y - 1 >= 0 && Blocks [p.x - 1, p.y - 1] != null && Blocks [p.x - 1, p.y - 1].info.blockType == type && Blocks [p.x - 1, p.y - 1].info.detailType == detailType) {
			targetBlock = Blocks [p.x - 1, p.y - 1];
		}
		// up
		else if (p.y - 1 >= 0 && Blocks [p.x, p.y - 1] != null && Blocks [p.x, p.y - 1].info.blockType == type && Blocks [p.x, p.y - 1].info.detailType == detailType) {
			targetBlock = Blocks [p.x, p.y - 1];
		}

		return targetBlock;
	}


	/// <summary>
	/// Compares blockType and detailType only, so blocks of every colour are counted.
	/// </summary>
	public int GetBlockTypeCount(BlockInfo info) {
		int blockCount = 0;
		for (int i = 0; i < Coordinate.width; i++) {
			for (int j = 0; j < Coordinate.height; j++) {
				if (IsExtantBlock (blocks [i, j]) && blocks [i, j].info.blockType == info.blockType && blocks[i, j].info.detailType == info.detailType) {
					blockCount++;
				}
			}
		}
		return blockCount;
	}
	
	/// <summary>
	/// Each position is read from the block's own point, not from the loop index. Between
	/// SetMovePoint and SetBlock, a block that is falling reports its old cell.
	/// </summary>
	public List<Point> GetBlockTypePoints(BlockInfo info) {
		List<Point> points = new List<Point>();
		for (int i = 0; i < Coordinate.width; i++) {
			for (int j = 0; j < Coordinate.height; j++) {
				if (IsExtantBlock (blocks [i, j]) && blocks [i, j].info.blockType == info.blockType && blocks[i, j].info.detailType == info.detailType) {
					points.Add (blocks [i, j].point);
				}
			}
		}
		return points;
	}
	
	/// <summary>
	/// Positions of every layer whose type matches, taken from the loop indices.
	/// </summary>
	public List<Point> GetLayerTypePoints(LayerInfo info) {
		List<Point> points = new List<Point>();
		for (int i = 0; i < Coordinate.width; i++) {
			for (int j = 0; j < Coordinate.height; j++) {
				if (layers [i, j] != null && layers [i, j].info.layerType == info.layerType) {
					points.Add (new Point (i, j));
				}
			}
		}
		return points;
	}
	
	/// <summary>
	/// Uses the same filter as PopMatch, but without a source block to exclude. Cells are visited
	/// from the highest y row down, and left to right within each row, so the list is in that
	/// order.
	/// </summary>
	public List<BlockHandler> GetPopTargetBlockLists(BlockInfo info) {
		List<BlockHandler> popBlocks = new List<BlockHandler>();
		for (int j = Coordinate.height-1; j >= 0; j--) {
			for (int i = 0; i < Coordinate.width; i++) {
				if (IsExtantBlock (blocks [i, j]) && info.blockColor == blocks[i, j].info.blockColor) {
					if (blocks [i, j].info.blockType == (int)BlockType.NORMAL || blocks [i, j].info.blockType == (int)BlockType.DUST || (blocks [i, j].info.blockType == (int)BlockType.CRUSH && blocks [i, j].info.detailType == (int)BlockCrush.FISSH_BAG)) {
						if (IsVaildItemCrushBlock(new Point(i, j))) {
							popBlocks.Add (blocks [i, j]);
						}
					}
				}
			}		
		}
		return popBlocks;
	}

    /// <summary>
    /// Four-way neighbours in the order left, right, y-1, y+1, dropping any that fall off the
    /// board. For (0,0) only (1,0) and (0,1) come back.
    /// </summary>
    private List<Point> GetNeighborPoints(Point point) {
        List<Point> neighborPoints = new List<Point>();
        if(point.x > 0) {
            neighborPoints.Add(new Point(point.x - 1, point.y));
        }
        if(point.x < Coordinate.width - 1) {
            neighborPoints.Add(new Point(point.x + 1, point.y));
        }
        if(point.y > 0) {
            neighborPoints.Add(new Point(point.x, point.y - 1));
        }
        if(point.y < Coordinate.height - 1) {
            neighborPoints.Add(new Point(point.x, point.y + 1));
        }
        return neighborPoints;
    }

    /// <summary>
    /// Rows are processed from y = 0 upward. Lower blocks settle first and free or fill the cells
    /// beneath the blocks above before those blocks are placed.
    /// </summary>
    public void SetMoveBlockPoint() {
        for(int i = 0; i < Coordinate.height; i++) {
            for(int j = 0; j < Coordinate.width; j++) {
                if(IsExtantBlock(blocks[j, i])) {
                    SetMovePoint(blocks[j, i]);
                }
            }
        }
    }

    /// <summary>
    /// Moves the block's grid reference down to the lowest reachable open cell and records that
    /// cell in movePoint. block.point is left alone until SetBlock. Each step clears blocks[x,
    /// movePoint.y], so movePoint must name the block's current cell when this is called. Example:
    /// a block at y=3, open empty cells at y=2 and y=1, and a fixed block at y=0 ends with
    /// movePoint (x,1), with blocks[x,3] and blocks[x,2] cleared.
    /// </summary>
    public void SetMovePoint(BlockHandler block) {
        // Fixed blocks and blocks under cage or lock never fall. This line also reads the cell's
        // layer, so the block's cell must have one.
        if(IsFixedBlock(block) || IsFixedLayer(Layers[block.point.x, block.point.y])) {
            return;
        }
        int x = block.point.x;
        List<BlockHandler> otherBlocks = new List<BlockHandler>();
        // A gold cherry is the bottom-left cell of a 2x2 piece. Its partners sit at y+1, x+1 and
        // (x+1, y+1), so those cells must lie on the board.
        if(block.info.blockType == (int)BlockType.ONE && block.info.detailType == (int)BlockOne.CHERRY_GOLD) {
            otherBlocks.Add(blocks[x, block.point.y + 1]);
            otherBlocks.Add(blocks[x + 1, block.point.y]);
            otherBlocks.Add(blocks[x + 1, block.point.y + 1]);
        }
        for(int i = block.point.y - 1; i >= 0; i--) {
            // && binds tighter than ||, so the fall stops at an extant fixed block or at a fixed
            // layer. An extant block that is not fixed, or a cell with no layer, matches neither
            // branch. The scan simply goes on past it to lower cells.
            if(IsExtantBlock(blocks[x, i]) && IsFixedBlock(blocks[x, i]) || (layers[x, i] != null && IsFixedLayer(layers[x, i]))) {
                break;
            } else if(!IsExtantBlock(blocks[x, i]) && layers[x, i] != null && !IsFixedLayer(layers[x,i])) {
                // The 2x2 gold cherry moves as one piece with the three blocks in otherBlocks. The
                // order in otherBlocks is the cell above, the cell to the right, and the cell
                // above-right. All four must be able to drop together.
                if(block.info.blockType == (int)BlockType.ONE && block.info.detailType == (int)BlockOne.CHERRY_GOLD) {
                    // If the right-hand column lacks a layer at this row or the next, this row is
                    // passed over, but the scan keeps looking lower down.
                    if(layers[x + 1, i] == null || layers[x+1, i + 1] == null) {
                        continue;
                    }
                    if(!IsExtantBlock(blocks[x + 1, i]) && layers[x + 1, i] != null && !IsFixedLayer(layers[x + 1, i])) {
                        // oldY holds the old bottom row of the piece. Each of its four old cells
                        // is cleared before its block is written to the new row, so no cell keeps
                        // a stale reference. The piece's move point and the three others are
                        // updated together.
                        int oldY = block.movePoint.y;
                        blocks[x, oldY] = null;
                        block.movePoint = new Point(x, i);
                        blocks[x, i] = block;
                        blocks[x, oldY + 1] = null;
                        otherBlocks[0].movePoint = new Point(x, i + 1);
                        blocks[x, i + 1] = otherBlocks[0];
                        blocks[x + 1, oldY] = null;
                        otherBlocks[1].movePoint = new Point(x + 1, i);
                        blocks[x + 1, i] = otherBlocks[1];
                        blocks[x + 1, oldY + 1] = null;
                        otherBlocks[2].movePoint = new Point(x + 1, i + 1);
                        blocks[x + 1, i + 1] = otherBlocks[2];
                    } else {
                        // An occupied or fixed cell in the right-hand column stops the whole
                        // piece, even when the left column is open.
                        break;
                    }
                } else {
                    // An ordinary block moves one open cell at a time. Its old slot is cleared and
                    // the new one is filled, so it is never in two cells at once.
                    blocks[x, block.movePoint.y] = null;
                    block.movePoint = new Point(x, i);
                    blocks[x, i] = block;
                }
            }
        }
    }

    /// <summary>
    /// Collects groups worth hinting at. A NORMAL block on a layer that is not cage, trap, dust or
    /// lock yields its NormalMatch group when that group has at least 2 blocks. A COMPOSE block
    /// yields its compose group, even when the group is just that block. Blocks already grouped are
    /// skipped, so each appears once.
    /// </summary>
    public List<List<BlockHandler>> GetHintLists() {
        List<List<BlockHandler>> hintLists = new List<List<BlockHandler>>();
        List<BlockHandler> checkBlocks = new List<BlockHandler>();
        for(int i=0; i<Coordinate.width; i++) {
            for(int j=0; j<Coordinate.height; j++) {
                if(IsExtantBlock(blocks[i, j]) && checkBlocks.FindIndex(item => item == blocks[i, j]) < 0) {
					if (layers [i, j] != null && layers [i, j].info.layerType != (int) LayerType.CAGE && layers [i, j].info.layerType != (int) LayerType.TRAP && layers [i, j].info.layerType != (int) LayerType.DUST && layers [i, j].info.layerType != (int) LayerType.LOCK) {
                        if(blocks[i, j].info.blockType == (int)BlockType.NORMAL) {
                            List<BlockHandler> normalMatch = NormalMatch(blocks[i, j]);
                            if(normalMatch.Count >= 2) {
                                hintLists.Add(normalMatch);
                                checkBlocks.AddRange(normalMatch);

                            }
                        } else if(blocks[i, j].info.blockType == (int)BlockType.COMPOSE) {
                            // false keeps GetItemCompose from rewriting the block's type while it
                            // is only being inspected.
                            List<BlockHandler> itemCompose = GetItemCompose(blocks[i, j], false);
                            hintLists.Add(itemCompose);
                            checkBlocks.AddRange(itemCompose);
                        }
                    }
                }
            } 
        }
        return hintLists;
    }

    /// <summary>
    /// The first pass sets NORMAL and COMPOSE blocks to the NONE state. The second pass calls
    /// InitState on every block, so all states are set before any block applies its own.
    /// </summary>
    public void InitBlockState() {
        for(int i = 0; i < Coordinate.width; i++) {
            for(int j = 0; j < Coordinate.height; j++) {
                if(IsExtantBlock(blocks[i, j])) {
                    if(blocks[i, j].info.blockType == (int)BlockType.NORMAL || blocks[i, j].info.blockType == (int)BlockType.COMPOSE) {
                        BlockItem blockItem = BlockItem.NONE;
                        blocks[i, j].SetState(blockItem);
                    } 
                }
            }
        }
        for(int i = 0; i < Coordinate.width; i++) {
            for(int j = 0; j < Coordinate.height; j++) {
                if(IsExtantBlock(blocks[i, j])) {
                    blocks[i, j].InitState();     
                }
            }
        }
    }

    /// <summary>
    /// Shows the item each group would make. For NORMAL groups the tiers are 9 or more for POP, 7–8
    /// for BOMB, 5–6 for COL, and NONE below that. For example, a 7-block group marks every member
    /// BOMB. The level test passes for any level of -1 or more. Any COMPOSE group of 2 or more is
    /// marked COLROW. Only blocks whose statusChange is NONE, sitting on a layer that is present
    /// and not cage, lock, trap or dust, are considered.
    /// </summary>
    public void SetBlockState(int level) {
        for(int i = 0; i < Coordinate.width; i++) {
            for(int j = 0; j < Coordinate.height; j++) {
                if(IsExtantBlock(blocks[i, j]) && blocks[i, j].info.blockType == (int)BlockType.NORMAL && blocks[i, j].statusChange == BlockStatusChange.NONE
                   && layers [i, j] != null && layers [i, j].info.layerType != (int) LayerType.CAGE && layers [i, j].info.layerType != (int) LayerType.LOCK && layers [i, j].info.layerType != (int) LayerType.TRAP && layers [i, j].info.layerType != (int) LayerType.DUST) {
					List<BlockHandler> normalMatch = NormalMatch(blocks[i, j]);
					BlockItem blockItem = BlockItem.NONE;
					if(normalMatch.Count >= 9 && level+1 >= 0) {
						blockItem = BlockItem.POP;
					} else if(normalMatch.Count >= 7 && level+1 >= 0) {
						blockItem = BlockItem.BOMB;
					} else if(normalMatch.Count >= 5 && level+1 >= 0) {
						blockItem = BlockItem.COL;
					}
					// Every member of the group gets the same state. Each member is visited again
					// later by the outer loop and its group is worked out once more.
					for(int k = 0; k < normalMatch.Count; k++) {
						normalMatch[k].SetState(blockItem);
					}
				} else if(IsExtantBlock(blocks[i, j]) && blocks[i, j].info.blockType == (int)BlockType.COMPOSE && blocks[i, j].statusChange == BlockStatusChange.NONE
                   && layers [i, j] != null && layers [i, j].info.layerType != (int) LayerType.CAGE && layers [i, j].info.layerType != (int) LayerType.LOCK && layers [i, j].info.layerType != (int) LayerType.TRAP && layers [i, j].info.layerType != (int) LayerType.DUST) {
					List<BlockHandler> itemCompose = GetItemCompose(blocks[i, j], false);
					BlockItem blockItem = BlockItem.NONE;
					if(itemCompose.Count >= 2) {
						blockItem = BlockItem.COLROW;
					}
					for(int k = 0; k < itemCompose.Count; k++) {
						itemCompose[k].SetState(blockItem);
					}
                } else if(IsExtantBlock(blocks[i, j]) && blocks[i, j].statusChange == BlockStatusChange.NONE) {
                    blocks[i, j].SetState(BlockItem.NONE);
                }
            }
        }
        // As in InitBlockState, InitState runs only after every SetState in the first pass has
        // been made.
        for(int i = 0; i < Coordinate.width; i++) {
            for(int j = 0; j < Coordinate.height; j++) {
                if(IsExtantBlock(blocks[i, j])) {
                    blocks[i, j].InitState();     
                }
            }
        }
    }

    /// <summary>
    /// Marks every extant block as ACTION and clears its bomb, mandrake and crystal status. Several
    /// scans here only take blocks whose action is NONE, so those scans come back empty until the
    /// blocks' action is set back.
    /// </summary>
    public void SetInitAction() {
        for(int i = 0; i < Coordinate.width; i++) {
            for(int j = 0; j < Coordinate.height; j++) {
                if(IsExtantBlock(blocks[i,j]) && blocks[i, j] != null) {
                    blocks[i, j].action = BlockAction.ACTION;
                    blocks[i, j].bombStatus = BlockBombStatus.NONE;
                    blocks[i, j].mandrakeStatus = MandrakeStatus.NONE;
                    blocks[i, j].crystalStatus = CrystalStatus.NONE;
                } 
            }
        }
    }

    /// <summary>
    /// Cells that hold an extant block on a NONE-type layer. These are the places dust may move to.
    /// </summary>
    public List<Point> GetVaildDustManPoints() {
        List<Point> dustManPoints = new List<Point>();
        for(int i = 0; i < Coordinate.width; i++) {
            for(int j = 0; j < Coordinate.height; j++) {
                if(layers[i, j] != null && layers[i, j].info.layerType == (int)LayerType.NONE && IsExtantBlock(blocks[i, j])) {
                     dustManPoints.Add(new Point(i, j));   
                }
            }
        }
        return dustManPoints; 
    }

    /// <summary>
    /// Every layer currently of type DUST.
    /// </summary>
    public List<LayerHandler> GetDustLayers() {
        List<LayerHandler> dustLayers = new List<LayerHandler>();
        for(int i=0; i<Coordinate.width; i++) {
            for(int j=0; j<Coordinate.height; j++) {
                if(layers[i, j] != null && layers[i, j].info.layerType == (int)LayerType.DUST) {
                    dustLayers.Add(layers[i, j]);
                }
            }
        }
        return dustLayers;
    }

    /// <summary>
    /// Flips each TRAP cell to TRAP_BROCKEN and each TRAP_BROCKEN cell back to TRAP, and rebuilds
    /// the layer through CreateLayer. Each cell is visited once, so a cell flips exactly once per
    /// call.
    /// </summary>
    public List<LayerHandler> ChangeTrapLayer() {
        List<LayerHandler> trapLayers = new List<LayerHandler>();
        for(int i = 0; i < Coordinate.width; i++) {
            for(int j = 0; j < Coordinate.height; j++) {
                if(layers[i, j] != null && layers[i, j].info.layerType == (int)LayerType.TRAP) {
					layers [i, j].info.layerType = (int)LayerType.TRAP_BROCKEN;
					CreateLayer (new Point (i, j), layers [i, j].info, layers [i, j].sinkerDirection);
                    trapLayers.Add(layers[i, j]);
				} else if (layers [i, j] != null && layers [i, j].info.layerType == (int)LayerType.TRAP_BROCKEN) {
					layers [i, j].info.layerType = (int)LayerType.TRAP;
					CreateLayer (new Point (i, j), layers [i, j].info, layers [i, j].sinkerDirection);
					trapLayers.Add(layers[i, j]);
				}
            }
        }
		// When anything flipped, every extant block reruns InitState so that its look matches the
		// new layers.
		if (trapLayers.Count > 0) {
			for (int i = 0; i < Coordinate.width; i++) {
				for (int j = 0; j < Coordinate.height; j++) {
					if (IsExtantBlock (blocks [i, j])) {
						blocks [i, j].InitState ();     
					}
				}
			}
		}
        return trapLayers;
    }

    /// <summary>
    /// Each dust cell moves its dust to a random cell that GetVaildDustManPoints reports, and turns
    /// back into NONE. The source layer and then the target layer are added to the list. A dust
    /// cell stays put when no valid point exists. Random.Range with ints excludes the upper bound,
    /// so the index is always within the list.
    /// </summary>
    public List<LayerHandler> ChangeDustLayer() {
        List<LayerHandler> dustLayers = new List<LayerHandler>();
        for(int i = 0; i < Coordinate.width; i++) {
            for(int j = 0; j < Coordinate.height; j++) {
                if(layers[i, j] != null && layers[i, j].info.layerType == (int)LayerType.DUST) {
                    List<Point> dustManPoints = GetVaildDustManPoints();
                    if(dustManPoints.Count > 0) {
                        Point targetPoint = dustManPoints[Random.Range(0, dustManPoints.Count)];
                        LayerHandler targetLayer = layers[targetPoint.x, targetPoint.y];
                        // The target becomes DUST before the scan reaches it. A target later in
                        // scan order (a greater x, or the same x with a greater y) is visited as
                        // dust and moves again within the same call.
                        targetLayer.info.layerType = (int)LayerType.DUST;
                        CreateLayer(targetPoint, targetLayer.info, targetLayer.sinkerDirection);
                        layers[i, j].info.layerType = (int)LayerType.NONE;
                        CreateLayer(new Point(i, j), layers[i, j].info, layers[i, j].sinkerDirection);
                        dustLayers.Add(layers[i, j]);
                        dustLayers.Add(targetLayer);
                    }
                }
            }
        }
        // As in ChangeTrapLayer, blocks rerun InitState only when some dust actually moved.
        if (dustLayers.Count > 0) {
            for (int i = 0; i < Coordinate.width; i++) {
                for (int j = 0; j < Coordinate.height; j++) {
                    if (IsExtantBlock (blocks [i, j])) {
                        blocks [i, j].InitState ();
                    }
                }
            }
        }
        return dustLayers;
    }

    /// <summary>
    /// Flips idle OZ_38 blocks to OZ_39 and OZ_39 blocks back to OZ_38. The GameObject is
    /// deactivated before CreateBlock reconfigures the same handler, and nothing in this method
    /// switches it back on. Each cell is visited once, so a block flips once per call.
    /// </summary>
    public List<BlockHandler> ChangeMirror() {
        List<BlockHandler> mirrors = new List<BlockHandler>();
        for(int i = 0; i < Coordinate.width; i++) {
            for(int j = 0; j < Coordinate.height; j++) {
                if(IsExtantBlock(blocks[i, j]) && blocks[i, j].info.blockType == (int)BlockType.CRUSH && blocks[i, j].info.detailType == (int)BlockCrush.OZ_38 && blocks[i,j].action == BlockAction.NONE) {
                    blocks[i, j].gameObject.SetActive(false);
                    blocks[i, j].info.detailType = (int)BlockCrush.OZ_39;
                    CreateBlock(blocks[i, j].parent, blocks[i, j].point, blocks[i, j].info, blocks[i, j].rate);
                    mirrors.Add(blocks[i, j]);
                } else if(IsExtantBlock(blocks[i, j]) && blocks[i, j].info.blockType == (int)BlockType.CRUSH && blocks[i, j].info.detailType == (int)BlockCrush.OZ_39 && blocks[i,j].action == BlockAction.NONE) {
                    blocks[i, j].gameObject.SetActive(false);
                    blocks[i, j].info.detailType = (int)BlockCrush.OZ_38;
                    CreateBlock(blocks[i, j].parent, blocks[i, j].point, blocks[i, j].info, blocks[i, j].rate);
                    mirrors.Add(blocks[i, j]);
                }
            }
        }
        return mirrors; 
    }

    /// <summary>
    /// missionInfos and missions are read in parallel by index, and missions already marked
    /// successful are skipped. BLOCK missions must match type and detail, and also colour unless
    /// the mission's colour is NONE. LAYER missions match on layer type. The first hit returns
    /// true.
    /// </summary>
    private bool IsMissionBlock(Data.MissionInfo[] missionInfos, PuzzleMission[] missions, int x, int y) {
        for(int i = 0; i < missionInfos.Length; i++) {
            if(missions[i].IsSuccess()) {
                continue;
            }
            if(missionInfos[i].missionType == (int)MissionType.BLOCK) {
                if(blocks[x, y].info.blockType == missionInfos[i].type && blocks[x, y].info.detailType == missionInfos[i].detailType) {
                    if(missionInfos[i].blockColor == (int)BlockColor.NONE || (blocks[x, y].info.blockColor == missionInfos[i].blockColor)) {
                        return true;
                    }
                }
            } else if(missionInfos[i].missionType == (int)MissionType.LAYER) {
                if(layers[x, y].info.layerType == missionInfos[i].type) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True if any matched block, or any block MatchSide adds, has a ONE-type block in the cell at
    /// y+1. MatchSide gives nothing for fewer than 2 blocks, so a single-block list only checks
    /// that block itself.
    /// </summary>
    public bool IsUpSinker(List<BlockHandler> matchBlocks) {
        for(int i=0; i<matchBlocks.Count; i++) {
            Point p = matchBlocks[i].point;
            if(p.y < Coordinate.height - 1 && IsExtantBlock(blocks[p.x, p.y + 1]) && blocks[p.x, p.y + 1].info.blockType == (int)BlockType.ONE) {
                return true;
            }
        }
        List<BlockHandler> matchsides = MatchSide (matchBlocks);
		for (int i = 0; i < matchsides.Count; i++) {
			Point p = matchsides[i].point;
			if(p.y < Coordinate.height - 1 && IsExtantBlock(blocks[p.x, p.y + 1]) && blocks[p.x, p.y + 1].info.blockType == (int)BlockType.ONE) {
				return true;
			}
		}
        return false;
    }

    /// <summary>
    /// Reports false, meaning a move exists, as soon as it finds an extant COMPOSE block anywhere,
    /// or two four-way adjacent touchable blocks whose layers are neither cage, trap, dust nor
    /// lock. Colour is not compared here, unlike CheckVaild. Reading layers[...].info directly
    /// means every cell holding a block must have a layer.
    /// </summary>
    public bool IsGameOverMap() {
        bool result = true;
        for(int i = 0; i < Coordinate.width; i++) {
            for(int j = 0; j < Coordinate.height; j++) {
                if (IsExtantBlock (blocks [i, j]) && blocks[i,j].info.blockType == (int)BlockType.COMPOSE) {
					return false;
				}
                if(IsExtantBlock(blocks[i, j]) && layers[i, j].info.layerType != (int)LayerType.CAGE && layers[i, j].info.layerType != (int)LayerType.TRAP && layers[i, j].info.layerType != (int)LayerType.DUST && layers[i, j].info.layerType != (int)LayerType.LOCK &&  IsVaildNormalTouchBlock(blocks[i, j].info)) {
                    List<Point> neighborPoints = GetNeighborPoints(new Point(i, j));
                    for(int k = 0; k < neighborPoints.Count; k++) {
                        int x = neighborPoints[k].x;
                        int y = neighborPoints[k].y;
                        if(IsExtantBlock(blocks[x, y]) && layers[x,y].info.layerType != (int)LayerType.CAGE && layers[x,y].info.layerType != (int)LayerType.TRAP && layers[x,y].info.layerType != (int)LayerType.DUST  && layers[x,y].info.layerType != (int)LayerType.LOCK && IsVaildNormalTouchBlock(blocks[x, y].info)) {
                            return false;
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// True when a move exists: a COMPOSE block on an open layer, or a touchable block on an open
    /// layer whose NormalMatch group has at least 2 blocks.
    /// </summary>
    public bool CheckVaild() {
        for(int i = 0; i < Coordinate.width; i++) {
            for(int j = 0; j < Coordinate.height; j++) {
                if(IsExtantBlock(blocks[i, j]) && blocks[i, j].info.blockType == (int)BlockType.COMPOSE && layers[i, j].info.layerType != (int)LayerType.CAGE && layers[i, j].info.layerType != (int)LayerType.LOCK && layers[i, j].info.layerType != (int)LayerType.TRAP && layers[i, j].info.layerType != (int)LayerType.DUST) {
                    return true;
                }
                if (IsExtantBlock (blocks [i, j]) && layers [i, j].info.layerType != (int)LayerType.CAGE && layers [i, j].info.layerType != (int)LayerType.TRAP && layers [i, j].info.layerType != (int)LayerType.DUST   && layers [i, j].info.layerType != (int)LayerType.LOCK && IsVaildNormalTouchBlock (blocks [i, j].info) && NormalMatch(blocks[i, j]).Count >= 2) {
					return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The types that can take part in a colour match: NORMAL, DUST, and the FISSH_BAG crush block.
    /// </summary>
    public bool IsVaildNormalTouchBlock(BlockInfo info) {
        if(info.blockType == (int)BlockType.NORMAL || info.blockType == (int)BlockType.DUST || (info.blockType == (int)BlockType.CRUSH && info.detailType == (int)BlockCrush.FISSH_BAG)) {
            return true;
        }
        return false; 
    }
    /// <summary>
    /// Without an array, every NORMAL block on a layer that is present and is not cage, lock, trap
    /// or dust gets colour RANDOM and is rebuilt. With an array, only cells whose entry has colour
    /// RANDOM are reset. The array is read column-major at i*height + j. On a board 9 high, cell
    /// (2,3) reads entry 21.
    /// </summary>
    public void ResetBlock(BlockInfo[] blockInfo = null) {
        for(int i = 0; i < Coordinate.width; i++) {
            for(int j = 0; j < Coordinate.height; j++) {
                if(IsExtantBlock(blocks[i, j]) && blocks[i, j].info.blockType == (int)BlockType.NORMAL && layers[i, j] != null && layers[i, j].info.layerType != (int)LayerType.CAGE && layers[i, j].info.layerType != (int)LayerType.LOCK && layers[i,j].info.layerType != (int)LayerType.TRAP && layers[i,j].info.layerType != (int)LayerType.DUST) {
                    if(blockInfo == null) {
                        blocks[i, j].info.blockColor = (int)BlockColor.RANDOM;
                        CreateBlock(blocks[i, j].parent, blocks[i, j].point, blocks[i, j].info, blocks[i, j].rate);
                    } else if(blockInfo[(i*Coordinate.height) + j].blockColor == (int)BlockColor.RANDOM) {
                        blocks[i, j].info.blockColor = (int)BlockColor.RANDOM;
                        CreateBlock(blocks[i, j].parent, blocks[i, j].point, blocks[i, j].info, blocks[i, j].rate);
                    }
                }
            }
        }
    }

    /// <summary>
    /// NONE, BUBBLE and TRAP_BROCKEN cells can always be touched. CAGE and LOCK cells can be
    /// touched only when an item is used. Every other layer type, TRAP and DUST included, returns
    /// false. The cell must have a layer.
    /// </summary>
    public bool IsVaildTouchLayer (Point point, UseItem useItem)
	{
		if(Layers[point.x, point.y].info.layerType == (int)LayerType.NONE) {
			return true;
		}
		if (Layers [point.x, point.y].info.layerType == (int)LayerType.BUBBLE) {
			return true;
		}
		if (Layers [point.x, point.y].info.layerType == (int)LayerType.TRAP_BROCKEN) {
			return true;
		}
		if (useItem != UseItem.NONE && Layers [point.x, point.y].info.layerType == (int)LayerType.CAGE) {
			return true;
		}
        if (useItem != UseItem.NONE && Layers[point.x, point.y].info.layerType == (int)LayerType.LOCK) {
            return true;
        }
        if (useItem != UseItem.NONE && Layers[point.x, point.y].info.layerType == (int)LayerType.TRAP) {
			return false;
		}
		if (useItem != UseItem.NONE && Layers [point.x, point.y].info.layerType == (int)LayerType.DUST) {
			return false;
		}
		return false;
	}

    /// <summary>
    /// A block marked DESTROY stays in the array until BlockDestroy clears it. Scans use this check
    /// so they skip it in the meantime.
    /// </summary>
    public bool IsExtantBlock(BlockHandler checkBlock) {
        if(checkBlock == null) {
            return false;
        }
        if(checkBlock.status == BlockStatus.DESTROY) {
            return false;
        }
        return true;
    }
	
	/// <summary>
	/// These types never fall, and in SetMovePoint a block above them stops on them. ROUND_LOLLIPOP
	/// joins the list only once its blockLife has dropped to 0 or below.
	/// </summary>
	public bool IsFixedBlock(BlockHandler checkBlock) {
		if (checkBlock.info.blockType == (int)BlockType.CRUSH && checkBlock.info.detailType == (int)BlockCrush.STRAW) {
			return true;
		}
		if (checkBlock.info.blockType == (int)BlockType.CRUSH && checkBlock.info.detailType == (int)BlockCrush.CHOCO_POT) {
			return true;
		}
		if (checkBlock.info.blockType == (int)BlockType.CRUSH && checkBlock.info.detailType == (int)BlockCrush.CONCHSHELL) {
			return true;
		}
		if (checkBlock.info.blockType == (int)BlockType.CRUSH && checkBlock.info.detailType == (int)BlockCrush.JAM) {
			return true;
		}
		if (checkBlock.info.blockType == (int)BlockType.CRUSH && checkBlock.info.detailType == (int)BlockCrush.OZ_11) {
			return true;
		}
		if (checkBlock.info.blockType == (int)BlockType.CRUSH && checkBlock.info.detailType == (int)BlockCrush.OZ_12) {
			return true;
		}
		if (checkBlock.info.blockType == (int)BlockType.CRUSH && checkBlock.info.detailType == (int)BlockCrush.OZ_16) {
			return true;
		}
		if (checkBlock.info.blockType == (int)BlockType.CRUSH && checkBlock.info.detailType == (int)BlockCrush.TWO_BY_TWO_ROOT) {
			return true;
		}
		if (checkBlock.info.blockType == (int)BlockType.CRUSH && checkBlock.info.detailType == (int)BlockCrush.WATERMELON_ICE) {
			return true;
		}
		if (checkBlock.info.blockType == (int)BlockType.CRUSH && checkBlock.info.detailType == (int)BlockCrush.ICECREAM) {
			return true;
		}
		if (checkBlock.info.blockType == (int)BlockType.CRUSH && checkBlock.info.detailType == (int)BlockCrush.ROLLINGPIN) {
			return true;
		}
		if (checkBlock.info.blockType == (int)BlockType.ONE && checkBlock.info.detailType == (int)BlockOne.CHERRY_SYRUP) {
			return true;
		}
		if (checkBlock.info.blockType == (int)BlockType.CRUSH && checkBlock.info.detailType == (int)BlockCrush.ROLLING_PIN_CANDY) {
			return true;
		}
		if (checkBlock.info.blockType == (int)BlockType.CRUSH && checkBlock.info.detailType == (int)BlockCrush.ROLLING_PIN_JAM) {
			return true;
		}
		if (checkBlock.info.blockType == (int)BlockType.CRUSH && checkBlock.info.detailType == (int)BlockCrush.FOUR_BY_FOUR_ROOT) {
			return true;
		}
		if (checkBlock.info.blockType == (int)BlockType.CRUSH && checkBlock.info.detailType == (int)BlockCrush.FIVE_BY_FIVE_ROOT) {
			return true;
		}
		if (checkBlock.info.blockType == (int)BlockType.CRUSH && checkBlock.info.detailType == (int)BlockCrush.CHEESE) {
			return true;
		}
		if (checkBlock.info.blockType == (int)BlockType.CRUSH && checkBlock.info.detailType == (int)BlockCrush.ROUND_LOLLIPOP && checkBlock.info.blockLife <= 0) {
			return true;
		}
		if (checkBlock.info.blockType == (int)BlockType.CRUSH && checkBlock.info.detailType == (int)BlockCrush.CRYSTAL) {
			return true;
		}
		if (checkBlock.info.blockType == (int)BlockType.CRUSH && checkBlock.info.detailType == (int)BlockCrush.BUTTER_FLY) {
			return true;
		}
        if (checkBlock.info.blockType == (int)BlockType.CRUSH && checkBlock.info.detailType == (int)BlockCrush.OZ_21) {
            return true;
        }
        return false;
	}
	
	/// <summary>
	/// Cage and lock pin the block in their cell and also stop a block falling from above.
	/// </summary>
	public bool IsFixedLayer(LayerHandler checkLayer) {
		if (checkLayer.info.layerType == (int)LayerType.CAGE) {
			return true;
		}
        if (checkLayer.info.layerType == (int)LayerType.LOCK) {
            return true;
        }
        return false;
	}
    
    public void SetDownColor(List<BlockHandler> matchBlocks) {
        for(int i=0; i<matchBlocks.Count; i++) {
            matchBlocks[i].SetDownColor();
        }
    }

    public void SetUpColor(List<BlockHandler> matchBlocks) {
        for(int i=0; i<matchBlocks.Count; i++) {
            matchBlocks[i].SetUpColor();
        }
    }

    /// <summary>
    /// The remembered list is cleared and replaced here. Blocks from an earlier hint that was not
    /// stopped first drop out of it, and StopHintAnimation no longer reaches them.
    /// </summary>
    public void StartHintAnimation(List<BlockHandler> hintList) {
        currentHintBlocks.Clear();
        for(int i=0; i<hintList.Count; i++) {
            currentHintBlocks.Add(hintList[i]);
            hintList[i].StartHintAnimation();
        }
    }

    /// <summary>
    /// The null test also skips hint blocks that have been destroyed since, because Unity makes a
    /// destroyed object compare equal to null. The list is kept, so a second call stops the same
    /// blocks again.
    /// </summary>
    public void StopHintAnimation() {
        for(int i=0; i<currentHintBlocks.Count; i++) {
            if(currentHintBlocks[i] != null) {
                currentHintBlocks[i].StopHintAnimation();
            }
        }
    }
}
