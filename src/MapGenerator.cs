  /*
   * Builds a level's cell grid by placing template-based blocks section by section, then
   * post-processing the grid in a fixed order. GenerateMap runs attempts on fresh generators until
   * Generate succeeds or the retry limit is hit. Generate places the first block of section 0 at
   * the grid centre, then attaches each later section: CreateSectionNode hangs one node block off
   * the parent section, and AttachBlocks grows the rest of the section from it. Both consume the
   * shared templates list and collect new blocks in cachedBlocks. Afterwards the connect, expand,
   * outline, crop, resolve and gate passes run; cropping shifts the grid and all block bounds.
   */
  using UnityEngine;
  using System.Collections.Generic;

  public class MapGenerator
  {
      /// <summary>
      /// Allocated as 500x500 in every Generate call, then replaced by the cropped copy in CropMap.
      /// </summary>
      MapCell[,] map;
      /// <summary>
      /// Every placed block across all sections. Index 0 is the start block: CropMap seeds its
      /// bounds from it, and the connect, outline and gate passes skip it.
      /// </summary>
      List<MapBlock> blocks;
      /// <summary>
      /// Blocks placed for the section currently being attached. It is cleared per section, so
      /// entry 0 is always that section's node block.
      /// </summary>
      List<MapBlock> cachedBlocks;
      /// <summary>
      /// Working copy of the current section's templates; placed entries are removed, so Count is
      /// the number still to place.
      /// </summary>
      List<MapBlockTemplate> templates;
      LevelSection[] sections;
      Vector2 startPosition;

      /// <summary>
      /// Orthogonal and diagonal neighbour offsets, read by ResolveErrors.
      /// </summary>
      GridPos[] normalDirs = new GridPos[] {new GridPos(1, 0), new GridPos(-1, 0), new GridPos(0, 1), new GridPos(0, -1)};
      GridPos[] diagonalDirs = new GridPos[] {new GridPos(1, 1), new GridPos(1, -1), new GridPos(-1, 1), new GridPos(-1, -1)};

      public static void GenerateMap(LevelAbstract level)
      {
          int loop = 0;
          MapGenerator generator;

          do
          {
              // Only retries log, so a first-try success is silent.
              if (loop > 0)
              {
                  Debug.LogWarning("Restart Generator loop: " + loop);
              }
              generator = new MapGenerator();
              loop++;
          }
          while (!generator.Generate(level.sections, level.id) && loop <= 10);

          // The counter passes 10 only once an eleventh attempt has been made; the map from the
          // last attempt is still handed to the level below.
          if (loop > 10)
          {
              // somesing went terribly wrong. Debug here
              generator.createErrorLog();
          }

          level.map = generator.map;
          level.startPosition = generator.startPosition;

      }

      /// <summary>
      /// Generates the map into the map
      /// </summary>
      /// <returns>true if the map was generated, false if an error occurred</returns>
      /// <param name="sections">The sections of the level</param>
      /// <param name="levelid">The id of the level</param>
      public bool Generate(LevelSection[] sections, int levelid)
      {
          // A parent that is not the directly preceding section only triggers a warning;
          // generation continues.
          for(int i = 0; i < sections.Length;i++)
          {
              if (sections[i].id - 1 != sections[i].parentId)
              {
                  Debug.LogWarning(sections[i].id + " has parent: " + sections[i].parentId);
              }
          }

          map = new MapCell[500, 500];
          blocks = new List<MapBlock>();
          cachedBlocks = new List<MapBlock>();
          this.sections = sections;

          //delete existing map
          for(int s = 0; s < this.sections.Length; s++)
          {
              // Retries reuse the same section objects, so blocks left from a failed attempt must
              // be dropped first.
              this.sections[s].blocks = new MapBlock[] { };
          }
          // The first template of section 0 goes to 250,250, the middle of the 500x500 grid,
          // leaving room to grow in every direction.
          var block = new MapBlock(sections[0].blockTemplates[0], 250, 250);
          block.section = this.sections[0];
          block.AddToMap (map);
          this.sections[0].blocks = new MapBlock[]{block};
          blocks.Add (block);
          int currentSection = 1;
          // Sections attach in array order, and parentId is used as an index into sections. A
          // parent later in the array still has no blocks, so node creation for its child finds
          // nothing and the attempt fails.
          while(currentSection < this.sections.Length)
          {
              if (AttachSection(this.sections[currentSection]))
              {
                  currentSection++;
              }
              else
              {
                  // One unplaceable section abandons the whole attempt; GenerateMap then starts
                  // over with a new generator.
                  return false;
              }
          }


          // Expand and outline write into the full grid, and crop must follow them. ResolveErrors
          // and the gate correction then work on cropped coordinates.
          this.CategorizeBlocks();
          this.ConnectBlocks ();
          this.ExpandBlocks ();
          this.OutlineBlocks ();
          this.CropMap ();

          this.ResolveErrors();

          this.CorrectConnectPos();

          return true;
      }

      /// <summary>
      /// Undoes one section's placement: each block leaves the grid and the global list, newest
      /// first, and the section's array is emptied.
      /// </summary>
      void RemoveSectionFromMap(LevelSection section)
      {
          for(int i = section.blocks.Length - 1; i >= 0;i--)
          {
              section.blocks [i].RemoveFromMap (map);
              this.blocks.Remove (section.blocks [i]);
          }

          section.blocks = new MapBlock[] { };
      }

      bool AttachSection(LevelSection section)
      {
          //prepare templates
          templates = new List<MapBlockTemplate>(MapBlockTemplate.Clone (section.blockTemplates));

          // A section made of one childless template is let through with only a warning.
          if (templates [0].maxChilds == 0 && templates.Count == 1)
          {
              // do not logg this as it will be a valid level ending.
              Debug.LogWarning ("Section: " + section.id + " - the only block in section has maxChilds 0!");
          }
          else if (section.shuffleTemplates)
          {
              // Templates[0] becomes the section node that later blocks hang from, so this
              // reshuffles up to 11 times to bring a template with maxChilds above 0 to the front.
              // After that it proceeds anyway.
              int loop = 0;
              do
              {
                  loop++;
                  GeneralHelper.Shuffle (templates);
              }
              while (templates [0].maxChilds == 0 && loop <= 10);
          }

          // Cleared so the node added by CreateSectionNode lands at index 0, where AttachBlocks
          // starts.
          this.cachedBlocks.Clear ();
          if (!CreateSectionNode(section))
          {
              Debug.LogError ("Can't create section node of section: " + section.id);
              return false;
          }

          if (!AttachBlocks (section))
          {
              Debug.LogError ("Can't attach blocks to section: " + section.id);
              Debug.LogError ("Blocks left: " + templates.Count);
              return false;
          }

          // Blocks reach the global list and the section only when every template was placed.
          this.blocks.AddRange (cachedBlocks);
          section.blocks = cachedBlocks.ToArray ();


          return true;

      }


      /// <summary>
      /// Walks the parent section's blocks newest first and uses their open connectors until the
      /// first template fits. When no connector of any block works, it raises maxChilds on the
      /// parent blocks and tries again. It gives up once no block could be raised.
      /// </summary>
      bool CreateSectionNode(LevelSection section)
      {
          LevelSection parent = this.sections[section.parentId];
          bool anyIncreased;
          do
          {
              anyIncreased = false;
              for(int i = parent.blocks.Length - 1; i >=0 ;i--)
              {
                  var block = parent.blocks [i];
                  while (block.canConnect)
                  {
                      // connect as fast as possible
                      int connector = block.GetConnector ();

                      // The connector is closed before the space test, whether or not the
                      // placement succeeds.
                      block.CloseConnector (connector);

                      if (block.TestConnectorSpace (connector, this.blocks))
                      {
                          // The node block is only tried centred on the connector, never left or
                          // right.
                          var newBlock = block.CreateBlock(this.templates[0], connector, MapBlockJustify.Middle);
                          newBlock.section = section;
                          if (newBlock.AddToMap (this.map))
                          {
                              this.templates.RemoveAt (0);
                              this.cachedBlocks.Add (newBlock);
                              // The consumed template is removed and the node becomes
                              // cachedBlocks[0].
                              return true;
                          }
                      }
                  }
                  // Runs after this block's connectors are used up; any raise triggers another
                  // pass over all parent blocks.
                  if (block.IncreaseMaxChilds ())
                  {
                      anyIncreased = true;
                  }
              }

              //if we came here, we didn't find a place in this loop, so we increase maxChilds of parent blocks
              Debug.Log("Increased max childs in section: " + parent.id);
          }
          while (anyIncreased);

          return false;
      }

      /// <summary>
      /// Grows the section from its node first. Each further round scans cachedBlocks from the
      /// front, picks the first block that can connect or whose maxChilds can be raised, and
      /// attaches from it. It returns false when the scan reaches the last block with neither,
      /// leaving templates unplaced. AttachBlockTo appends to cachedBlocks, so the list grows
      /// between rounds.
      /// </summary>
      bool AttachBlocks(LevelSection section)
      {
          AttachBlockTo(this.cachedBlocks[0], section);
          while (this.templates.Count > 0)
          {
              for (int i = 0; i < this.cachedBlocks.Count; i++)
              {
                  if (this.cachedBlocks[i].canConnect)
                  {
                      AttachBlockTo(this.cachedBlocks[i], section);
                      break;
                  } else if (this.cachedBlocks[i].IncreaseMaxChilds())
                  {
                      AttachBlockTo(this.cachedBlocks[i], section);
                      break;
                  } else if (i == this.cachedBlocks.Count - 1)
                  {
                      return false;
                  }
              }
          }
          return true;
      }

      /// <summary>
      /// Index of the first block at or after startIndex that can still connect, or -1.
      /// </summary>
      int findNextConnectableIndex(List<MapBlock> blocks, int startIndex)
      {
          for (int i = startIndex; i < blocks.Count; i++)
          {
              if (blocks[i].canConnect)
              {
                  return i;
              }
          }
          return -1;
      }

      /// <summary>
      /// For each open connector of the parent, it tries the remaining templates in list order.
      /// Each template gets up to three justifications: Middle first, then Left and Right in random
      /// order. The first template that fits is consumed.
      /// </summary>
      bool AttachBlockTo(MapBlock parent, LevelSection section)
      {
          while (parent.canConnect && templates.Count > 0) // while is important here to load childrens as fast as possible 
          {
              int connector = parent.GetConnector();
              parent.CloseConnector(connector);
             
              for (int i = 0; i < this.templates.Count; i++)
              {
                  // Rebuilt for each template, so the Left/Right order is rolled again each time.
                  MapBlockJustify[] justifys = new MapBlockJustify[] { MapBlockJustify.Middle, MapBlockJustify.Left, MapBlockJustify.Right };
                  if (Random.value < 0.5f) 
                  {
                      justifys[1] = MapBlockJustify.Right;
                      justifys[2] = MapBlockJustify.Left;
                  }

                  bool success = false;
                  int j = 0;
                  do
                  {
                      var newBlock = parent.CreateBlock(this.templates[i], connector, justifys[j]);
                      newBlock.section = section;
                
                      if (newBlock.AddToMap(this.map))
                      {
                          if (j > 0)
                          {
                              Debug.LogWarning("successfully adjusted with "+ j +" tries!");
                          }
                          this.templates.RemoveAt(i);
                          this.cachedBlocks.Add(newBlock);
                          success = true;

                          // Depth-first growth: with templates [A,B,C] and A placed, A immediately
                          // tries to take B, and B to take C, before the parent moves to its next
                          // connector.
                          if (this.templates.Count > 0 && parent.section.id == section.id) // dont go deeper than the current section
                          {
                              AttachBlockTo(newBlock, section);
                          }

                          // With a parent from another section, a single placement ends the call.
                          if (parent.section.id != section.id) // dont go deeper than the current section
                          {
                              return true;
                          }
                      }
                      j++;
                  }
                  while (!success && j < 3); // try from right to left

                  // A fitting template ends the template scan; the outer while then moves to the
                  // parent's next connector.
                  if (success)
                  {
                      break;
                  }
              }
          }

          return false;
      }

      /// <summary>
      /// The start block is the first block of the first section, and the end block is the last
      /// block of the last section. Following parent links back from the end marks MainPath. The
      /// walk stops at the start block, so it keeps Start and the end block keeps End; the walk
      /// also stops on null. Every block still Unknown becomes SidePath.
      /// </summary>
      void CategorizeBlocks()
      {
          MapBlock startBlock = sections.First().blocks.First();
          startBlock.positionType = MapBlockPositionType.Start;

          MapBlock endBlock = sections.Last().blocks.Last();
          endBlock.positionType = MapBlockPositionType.End;

          MapBlock lastBlock = endBlock.parent;
          while (lastBlock != null && lastBlock != startBlock)
          {
              lastBlock.positionType = MapBlockPositionType.MainPath;
              lastBlock = lastBlock.parent;
          }

          for (int e = 0; e < sections.Length; e++)
          {
              LevelSection section = sections[e];
              for(int b = 0; b < section.blocks.Length; b++)
              {
                  MapBlock block = section.blocks[b];
                  if (block.positionType == MapBlockPositionType.Unknown)
                  {
                      block.positionType = MapBlockPositionType.SidePath;
                  }
              }
          }
      }

      void ConnectBlocks()
      {
          // Starts at 1: block 0 was placed directly in Generate, not created from a connector.
          for (int i = 1; i < this.blocks.Count; i++)
          {
              this.blocks[i].ConnectOnMap(this.map);
          }
      }

      void ExpandBlocks()
      {
          // Two full passes: every block's ground is expanded before any block's deeps, so the
          // deeps pass sees all ground.
          for (int i = 0; i < this.blocks.Count; i++) {
              this.blocks [i].ExpandGroundOnMap (map);
          }
          
          for (int i = 0; i < this.blocks.Count; i++) {
              this.blocks [i].ExpandDeepsOnMap (map);
          }
      }

      void OutlineBlocks()
      {
          // Skips block 0, as ConnectBlocks does.
          for (int i = 1; i < this.blocks.Count; i++)
          {
              this.blocks [i].OutlineOnMap (this.map);
          }
      }

      /// <summary>
      /// Bounding box of all blocks, padded by 2 cells on each side. Example: block 0 spans x
      /// 250..260 and block 1 spans 255..270. Since 270 &gt; 260, maxX becomes 271. Padding gives
      /// minX 248, maxX 273 and width 25.
      /// </summary>
      void CropMap()
      {
          int padding = 2;

          int minX = (int)this.blocks [0].bounds.xMin;
          int maxX = (int)this.blocks [0].bounds.xMax;
          int minY = (int)this.blocks [0].bounds.yMin;
          int maxY = (int)this.blocks [0].bounds.yMax;

          for (int i = 1; i < this.blocks.Count; i++)
          {
              if (this.blocks [i].bounds.xMin < minX)
              {
                  minX = (int)this.blocks [i].bounds.xMin;
              }
              if (this.blocks [i].bounds.xMax > maxX)
              {
                  maxX = (int)this.blocks [i].bounds.xMax + 1;
              }
              if (this.blocks [i].bounds.yMin < minY)
              {
                  minY = (int)this.blocks [i].bounds.yMin;
              }
              if (this.blocks [i].bounds.yMax > maxY)
              {
                  maxY = (int)this.blocks [i].bounds.yMax + 1;
              }
          }

          minX -= padding;
          minY -= padding;
          maxX += padding;
          maxY += padding;

          int width = maxX - minX;
          int height = maxY - minY;

          // Rows are y and columns are x, matching how the grid is read everywhere else.
          MapCell[,] cropedMap = new MapCell[height, width];
          for (int x = 0; x < width; x++)
          {
              for (int y = 0; y < height; y++)
              {
                  cropedMap [y, x] = this.map [y + minY, x + minX];
              }
          }
          this.map = cropedMap;
          for (int i = 0; i < this.blocks.Count; i++)
          {
              // Shifts every block by the crop offset so its bounds index the new grid.
              this.blocks [i].AdjustBounds (minX, minY);
          }
          // Read after the shift, so the start position is in cropped coordinates.
          this.startPosition = this.blocks[0].worldRect.center;
      }

      /// <summary>
      /// Scans the interior cells, leaving a one-cell border so every neighbour offset stays inside
      /// the grid. A Reserved or BorderHidden cell touching a Wall becomes BorderVisible. Diagonals
      /// are only checked when no orthogonal wall was found. Each adjacent wall adds one entry, so
      /// the logged count can exceed the number of cells changed.
      /// </summary>
      void ResolveErrors()
      {
          int width = this.map.GetLength (0);
          int height = this.map.GetLength (1);

          //our list of errors that need to be fixed
          List<GridPos> errors = new List<GridPos>();

          bool found;

          MapCell cell;
          //loop through all cells based on direction we are parsing, this ensures walls are reserved and not overwritten
          for (int y = 1; y < width -1 ; y++)
          {
              for (int x = 1; x < height -1 ; x++)
              {
                  //if we find a reserved or hidden wall, check around it
                  if (this.map [y, x].type == MapCellType.Reserved || this.map [y, x].type == MapCellType.BorderHidden)
                  {
                      //is this reserve block along a perimeter?
                      found = false;

                      //first check normal directions (N, S, E, W)
                      for (int i = 0; i < normalDirs.Length; i++)
                      {
                          cell = this.map [y + normalDirs [i].y, x + normalDirs [i].x];
                          if (cell.type == MapCellType.Wall)
                          {
                              found = true;
                              this.map [y, x].type = MapCellType.BorderVisible;
                              errors.Add(new GridPos(x, y));
                          }
                      }

                      if (!found)
                      {
                          //next check diagonals
                          for (int i = 0; i < diagonalDirs.Length; i++)
                          {
                              cell = this.map [y + diagonalDirs [i].y, x + diagonalDirs [i].x];
                              if (cell.type == MapCellType.Wall)
                              {
                                  this.map [y, x].type = MapCellType.BorderVisible;
                                  errors.Add(new GridPos(x, y));
                              }
                          }
                      }
                  }
              }
          }
          if (errors.Count > 0)
          {
              Debug.LogWarning ("Found " + errors.Count + " Errors in the map");
          }
      }

      /// <summary>
      /// Runs only for gate blocks, after cropping, so corrected positions match the final grid.
      /// </summary>
      void CorrectConnectPos()
      {
          for (int i = 1; i < this.blocks.Count; i++)
          {
              if (this.blocks[i].template.isGate)
              {
                  this.blocks[i].CorrectConnectPos(this.map);
              }
          }
      }

      /// <summary>
      /// Reports on the section with the most reports; the earlier section wins ties. Example:
      /// reports with blocksLeft [T1,T2] and [T1] give 3 blocks left, T1 counted 2 and T2 counted
      /// 1. T1 is the most frequent, and the average is 1.5.
      /// </summary>
      void createErrorLog()
      {
          Debug.LogError ("GenerateTerrain exceeds maxLoops count!");
          
          LevelSection worstSection = sections [0];
          for (int i = 0; i < sections.Length; i++)
          {
              if (sections [i].reports.Count > worstSection.reports.Count)
              {
                  worstSection = sections [i];
              }
          }

          int blocksLeft = 0;

          List<MapBlockTemplate> leftBlocks = new List<MapBlockTemplate>();
          List<int> amounts = new List<int> ();

          for (int i = 0; i < worstSection.reports.Count; i++)
          {
              var report = worstSection.reports [i];
              blocksLeft += report.blocksLeft.Count;

              for (int j = 0; j < report.blocksLeft.Count; j++)
              {
                  // Distinct templates are matched by Contains, and each one's tally sits at the
                  // same index in amounts.
                  if (!leftBlocks.Contains (report.blocksLeft [j]))
                  {
                      leftBlocks.Add (report.blocksLeft [j]);
                      amounts.Add (0);
                  }
                  int index = leftBlocks.IndexOf (report.blocksLeft [j]);
                  amounts [index]++;
              }
          }

          int maxIndex = 0;
          int maxValue = 0;
          for (int i = 0; i < amounts.Count; i++)
          {
              if (amounts [i] > maxValue)
              {
                  maxValue = amounts [i];
                  maxIndex = i; 
              }
          }

          MapBlockTemplate maxTemplate = leftBlocks [maxIndex];
          float average = (float) blocksLeft / (float)worstSection.reports.Count;

          // Converts the tally index into the template's index in the section's own
          // blockTemplates, matched with ==.
          for (int i = 0; i < worstSection.blockTemplates.Length; i++)
          {
              if (worstSection.blockTemplates [i] == maxTemplate)
              {
                  maxIndex = i;
              }
          }

          Debug.Log ("Responsible for the crash was the section with the id: " + worstSection.id);
          Debug.Log ("On a average could " + average + " block(s) not be build");
          Debug.Log ("The most difficult block to build was the one with index: " + maxIndex);    
          Debug.Log ("w: " + (maxTemplate.width - 1) + " l: " + (maxTemplate.length - 1) + " maxChilds: " + maxTemplate.maxChilds);
          Debug.Log ("Try to change the size of this block or the size of his parent");
      }
  }
