/*
 * Builds a level from XML text fetched over the network. Awake copies the level id and timestamp
 * from Globals and starts NetworkLoader.FetchLevel as a coroutine, which passes LevelFetched a
 * success flag and the XML. LevelFetched replaces any existing World object and turns each
 * section's grid cells into world positions. It places the matching prefabs under a new World
 * hierarchy, refills the survival empty-block list, and stores the level's modified value and
 * quote on shared singletons. Listeners of the static onLevelDataLoadingComplete event get false
 * on a failed fetch and true once every object is in place.
 */
using UnityEngine;
using System;
using System.Xml;

public class FetchLevelDataRealtime : MonoBehaviour
{
	/// <summary>
	/// Static, so subscribers need no reference to this component. It is raised once per
	/// LevelFetched call that returns without throwing, and each call checks for subscribers before
	/// invoking.
	/// </summary>
	public static LevelDataLoadingComplete onLevelDataLoadingComplete;
	public delegate void LevelDataLoadingComplete(bool success);

	/// <summary>
	/// Overwritten in Awake from Globals, so a value set in the inspector does not survive. It also
	/// forms the saved key Level_&lt;id&gt;.
	/// </summary>
	public int m_levelID;
    public int m_levelTimestamp;

	public GameObject staticBlock;
	public GameObject dynamicBlock;
	public GameObject fall;
	public GameObject heart;
	public GameObject costume;
	public GameObject exit;
	public GameObject enemy;
    public GameObject spikes;

	/// <summary>
	/// Base colour for simple-block groups. Each group's cells get a darkened shade of it, chosen
	/// by the shade index in LevelFetched; m_invertedBlockColor plays the same role for reverse
	/// blocks.
	/// </summary>
	public Color m_dynamicBlockColor;
	public Color m_invertedBlockColor;
    
	private void Awake()
	{
		m_levelID = Globals.s_levelID;
		m_levelTimestamp = Globals.s_levelTimestamp;
        // The id and timestamp are ints copied before the fetch starts, so later changes to
        // Globals do not affect this request.
        StartCoroutine(NetworkLoader.FetchLevel(m_levelID, m_levelTimestamp, LevelFetched));
    }

	/// <summary>
	/// Parsing assumes well-formed input: a missing character node, or a malformed number, throws
	/// before the success event is raised.
	/// </summary>
	private void LevelFetched(bool success, string levelData)
	{
        if (!success)
        {
            if(onLevelDataLoadingComplete != null)
                onLevelDataLoadingComplete(false);
            return;
        }

        // DestroyImmediate rather than Destroy, because a new object with the same name "World" is
        // created below. A deferred destroy would leave both in the scene until the end of the
        // frame.
        GameObject oldWorld = GameObject.Find("World");
        if(oldWorld)
        {
            DestroyImmediate(oldWorld);
        }

		XmlDocument document = new XmlDocument();
		document.LoadXml(levelData);	

		// initiate object containing all level objects
		GameObject world = new GameObject("World");
		world.transform.position = Vector3.zero;

        // Parsed here but saved only near the end, after every object is built. If anything throws
        // in between, the stored value is not updated.
        int modified = int.Parse(document.SelectSingleNode("/level/modified").InnerText);

		// retrieve all genereic object types
		XmlNode staticNode = document.SelectSingleNode("/level/canvasblock");
		
		// Every simpleblock, reverseblock or glueblock element anywhere in the document becomes
		// its own rigid group. The other sections are single elements directly under /level.
		XmlNodeList blocks = document.GetElementsByTagName("simpleblock");
		XmlNodeList invertedBlocks = document.GetElementsByTagName("reverseblock");
		XmlNodeList glueBlocks = document.GetElementsByTagName("glueblock");

		XmlNode emptyblocksBlock = document.SelectSingleNode("/level/emptyblocks");
		XmlNode heartBlock = document.SelectSingleNode("/level/hearts");
		XmlNode costumeBlock = document.SelectSingleNode("/level/costume");
		XmlNode exitBlock = document.SelectSingleNode("/level/exit");
		XmlNode spikesBlock = document.SelectSingleNode("/level/spikes");
		XmlNode enemyBlocks = document.SelectSingleNode("/level/enemies");
		XmlNode characterBlock = document.SelectSingleNode("/level/character");
		
        // The costume element is optional; a level without one has no quote key.
        string costumeQuote = (costumeBlock != null) ? "COSTUME_" + costumeBlock.Attributes["name"].InnerText.ToUpper() + "_QUOTE" : null;
		XmlNode quoteSource = document.SelectSingleNode("/level/quotesource");

		if(staticNode != null)
		{
			// Entries are "col,row" cells separated by ';'. Every section maps a cell to world
			// space as (-3.36 + 0.42*col, -2.52 + 0.42*row), so cell (8,6) lands on the origin and
			// cell (0,0) on (-3.36, -2.52).
			string[] data = staticNode.InnerText.Split(';');
			
			// parent object for all positions
			GameObject staticObject = new GameObject("Static");
			staticObject.transform.position = Vector3.zero;
			staticObject.transform.parent = world.transform;

			foreach(string d in data)
			{
				string[] pos = d.Split(',');
				Vector3 position = new Vector3(-3.36f + int.Parse(pos[0]) * 0.42f, -2.52f + int.Parse(pos[1]) * 0.42f, 0);

				GameObject static_block = Instantiate(staticBlock) as GameObject;
				static_block.transform.position = position;
				static_block.transform.parent= staticObject.transform;
			}
		}

        // Empty cells are kept only as positions on SurvivalLogic, and no object is spawned for
        // them. If this section is absent, the list keeps whatever it already held.
        if(emptyblocksBlock != null)
        {
            // Clear the previous empty blocks list
            SurvivalLogic.Instance.m_emptyBlocks.Clear();
            
            string[] data = emptyblocksBlock.InnerText.Split(';');
            foreach (string d in data)
            {
                // Unlike the other sections, empty entries are skipped here, such as the one
                // produced by a trailing ';'.
                if (string.IsNullOrEmpty(d))
                    continue;

                string[] pos = d.Split(',');
                Vector3 position = new Vector3(-3.36f + int.Parse(pos[0]) * 0.42f, -2.52f + int.Parse(pos[1]) * 0.42f, 0);

                SurvivalLogic.Instance.m_emptyBlocks.Add(position);
            }
        }

		// Shade index for the simple-block groups. It steps 0, 2, 4, 6, 1, 3, 5 and then repeats,
		// so up to seven consecutive groups in document order get distinct shades.
		int colorCounter = 0;
		foreach(XmlNode blockGroup in blocks)
		{
			string[] data = blockGroup.InnerText.Split(';');

			// parent object for all positions
			GameObject blockObject = new GameObject("DynamicBlockGroup");
			blockObject.transform.position = Vector3.zero;
			blockObject.transform.parent = world.transform;
            blockObject.tag = "DynamicBlock";
			
			blockObject.AddComponent<Rigidbody2D>();
			// Mass equals the number of ';'-separated entries, so a four-cell group weighs 4.
			// fixedAngle keeps the group from rotating.
			blockObject.rigidbody2D.mass = 1 * data.Length;
			blockObject.rigidbody2D.drag = 2f; 
			blockObject.rigidbody2D.fixedAngle = true;
			
			blockObject.AddComponent<SimpleBlock>();
			blockObject.GetComponent<SimpleBlock>().m_freezeToGravityDirection = true;
			blockObject.GetComponent<SimpleBlock>().m_useSnapping = true;
			
			foreach(string d in data)
			{
				string[] pos = d.Split(',');
				Vector3 position = new Vector3(-3.36f + int.Parse(pos[0]) * 0.42f, -2.52f + int.Parse(pos[1]) * 0.42f, 0);

				GameObject dynamic_block = Instantiate(dynamicBlock) as GameObject;
				dynamic_block.transform.position = position;
			    // Each channel is scaled by 1 - w*0.1*k, with w = 0.299, 0.587 and 0.214 for r, g
			    // and b. At k = 4 the factors are 0.880, 0.765 and 0.914; at the largest k = 6
			    // they are 0.821, 0.648 and 0.872. Alpha is 1 whatever the base colour's alpha.
			    dynamic_block.GetComponent<SpriteRenderer>().color = new Color(m_dynamicBlockColor.r - 0.299f * m_dynamicBlockColor.r * 0.1f * colorCounter, m_dynamicBlockColor.g - 0.587f * m_dynamicBlockColor.g * 0.1f * colorCounter, m_dynamicBlockColor.b - 0.214f * m_dynamicBlockColor.b * 0.1f * colorCounter);
				dynamic_block.transform.parent = blockObject.transform;
			}
			
			colorCounter += 2;
			colorCounter %= 7;
		}
		
		// Reset so inverted groups run their own shade sequence, starting from the undarkened
		// inverted colour.
		colorCounter = 0;
		foreach(XmlNode blockGroup in invertedBlocks)
		{
			string[] data = blockGroup.InnerText.Split(';');
			
			// parent object for all positions
			GameObject blockObject = new GameObject("InvertedBlockGroup");
			blockObject.transform.position = Vector3.zero;
			blockObject.transform.parent = world.transform;
            blockObject.tag = "DynamicBlock";

            blockObject.AddComponent<Rigidbody2D>();
            blockObject.rigidbody2D.mass = 1 * data.Length;
			blockObject.rigidbody2D.drag = 2f; 
			blockObject.rigidbody2D.fixedAngle = true;
			
			blockObject.AddComponent<InvertedBlock>();
			blockObject.GetComponent<InvertedBlock>().m_freezeToGravityDirection = true;
			blockObject.GetComponent<InvertedBlock>().m_useSnapping = true;

			foreach(string d in data)
			{
				string[] pos = d.Split(',');
				Vector3 position = new Vector3(-3.36f + int.Parse(pos[0]) * 0.42f, -2.52f + int.Parse(pos[1]) * 0.42f, 0);
				
				GameObject dynamic_block = Instantiate(dynamicBlock) as GameObject;
				dynamic_block.transform.position = position;
				dynamic_block.GetComponent<SpriteRenderer>().color = new Color(m_invertedBlockColor.r - 0.299f * m_invertedBlockColor.r * 0.1f * colorCounter, m_invertedBlockColor.g - 0.587f * m_invertedBlockColor.g * 0.1f * colorCounter, m_invertedBlockColor.b - 0.214f * m_invertedBlockColor.b * 0.1f * colorCounter);
				dynamic_block.transform.parent = blockObject.transform;
			}

            colorCounter += 2;
            colorCounter %= 7;
		}

		// Glue groups get no DynamicBlock tag, and every cell is plain yellow. Each cell also
		// carries NotifyCollisionToParent, while the parent carries GlueBlock.
		foreach(XmlNode blockGroup in glueBlocks)
		{
			string[] data = blockGroup.InnerText.Split(';');
			
			// parent object for all positions
			GameObject blockObject = new GameObject("GlueBlockGroup");
			blockObject.transform.position = Vector3.zero;
			blockObject.transform.parent = world.transform;
			
			blockObject.AddComponent<Rigidbody2D>();
			blockObject.rigidbody2D.mass = 1 * data.Length;
			blockObject.rigidbody2D.drag = 2f; 
			blockObject.rigidbody2D.fixedAngle = true;
			
			blockObject.AddComponent<GlueBlock>();
			blockObject.GetComponent<GlueBlock>().m_freezeToGravityDirection = true;
			blockObject.GetComponent<GlueBlock>().m_useSnapping = true;
			
			foreach(string d in data)
			{
				string[] pos = d.Split(',');
				Vector3 position = new Vector3(-3.36f + int.Parse(pos[0]) * 0.42f, -2.52f + int.Parse(pos[1]) * 0.42f, 0);
				
				GameObject dynamic_block = Instantiate(dynamicBlock) as GameObject;
				dynamic_block.transform.position = position;
				dynamic_block.transform.parent = blockObject.transform;
				dynamic_block.AddComponent<NotifyCollisionToParent>();
				dynamic_block.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 0.0f);
			}
		}
		
		if(enemyBlocks != null)
		{
			string[] data = enemyBlocks.InnerText.Split(';');
		
			// parent object for all positions
			GameObject enemyObject = new GameObject("EnemyGroup");
			enemyObject.transform.position = Vector3.zero;
			enemyObject.transform.parent = world.transform;

			foreach(string d in data)
			{
				string[] pos = d.Split(',');
                Vector3 position = new Vector3(-3.36f + int.Parse(pos[0]) * 0.42f, -2.52f + int.Parse(pos[1]) * 0.42f, 0);

                Debug.Log(position);
                GameObject enemy_block = Instantiate(enemy) as GameObject;
				enemy_block.transform.position = position;
				enemy_block.transform.parent = enemyObject.transform;

                // respawntime must be present on the enemies element and applies to every enemy in
                // it. The spawner also records the cell position it was placed at.
                enemy_block.GetComponent<EnemySpawner>().m_respawnTime = float.Parse(enemyBlocks.Attributes["respawntime"].InnerText);
                enemy_block.GetComponent<EnemySpawner>().m_spawnPosition = position;
                // speed is optional and defaults to 1. It is set on the Enemy component of the
                // prefab's first child.
                enemy_block.transform.GetChild(0).GetComponent<Enemy>().m_speed = (enemyBlocks.Attributes["speed"] != null) ? float.Parse(enemyBlocks.Attributes["speed"].InnerText) : 1;
            }
		}

		// spawn hearts
		if(heartBlock != null)
		{
			string[] data = heartBlock.InnerText.Split(';');
			
			// parent object for all positions
			GameObject heartObject = new GameObject("Hearts");
			heartObject.transform.position = Vector3.zero;
			heartObject.transform.parent = world.transform;
			
			foreach(string d in data)
			{
				string[] pos = d.Split(',');
				Vector3 position = new Vector3(-3.36f + int.Parse(pos[0]) * 0.42f, -2.52f + int.Parse(pos[1]) * 0.42f, 0);
				
				GameObject heart_block = Instantiate(heart) as GameObject;
				heart_block.transform.position = position;
				heart_block.transform.parent = heartObject.transform;
			}
		}
		
		// add exit
		if(exitBlock != null)
		{
			// The exit is a single "col,row,angle" entry, with the angle in degrees about the Z
			// axis.
			string[] data = exitBlock.InnerText.Split(',');
			Vector3 position = new Vector3(-3.36f + int.Parse(data[0]) * 0.42f, -2.52f + int.Parse(data[1]) * 0.42f, 0);
			
			GameObject exit_block = Instantiate(exit) as GameObject;
			exit_block.transform.position = position;
			exit_block.transform.rotation = Quaternion.Euler(0, 0, int.Parse(data[2]));
			exit_block.transform.parent = world.transform;
		}
		
		// add costum
		if(costumeBlock != null)
		{
			string[] data = costumeBlock.InnerText.Split(',');
			Vector3 position = new Vector3(-3.36f + int.Parse(data[0]) * 0.42f, -2.52f + int.Parse(data[1]) * 0.42f, 0);
	
			GameObject costumeObject = Instantiate(costume) as GameObject;
            DecorativeObject decorativeObject = costumeObject.GetComponent<DecorativeObject>();
            decorativeObject.m_name = costumeBlock.Attributes["name"].InnerText;
            // Picks the sprite entry whose name equals the name attribute exactly, so case
            // matters.
            costumeObject.GetComponent<SpriteRenderer>().sprite = decorativeObject.m_sprites.Find(s => { return s.name.Equals(costumeBlock.Attributes["name"].InnerText); }).sprite;
            
            // The pos attribute is an "x,y" pair of floats used as a local offset. It is not a
            // grid cell, unlike the element's own text.
            string[] costumePos = costumeBlock.Attributes["pos"].InnerText.Split(',');
            decorativeObject.m_localPosition = new Vector2(float.Parse(costumePos[0]), float.Parse(costumePos[1]));
            // Finds the same entry again, this time by the sprite just assigned, to read its UI
            // position.
            decorativeObject.m_localPositionUI = decorativeObject.m_sprites.Find(s => { return s.sprite.Equals(costumeObject.GetComponent<SpriteRenderer>().sprite); }).positionUI;

            costumeObject.transform.position = position;
			costumeObject.transform.parent = world.transform;
		}

        if (spikesBlock != null)
        {
            string[] data = spikesBlock.InnerText.Split(';');

            // parent object for all positions
            GameObject blockObject = new GameObject("Spikes");
            blockObject.transform.position = Vector3.zero;
            blockObject.transform.parent = world.transform;
            
            foreach (string d in data)
            {
                string[] pos = d.Split(',');
                Vector3 position = new Vector3(-3.36f + int.Parse(pos[0]) * 0.42f, -2.52f + int.Parse(pos[1]) * 0.42f, 0);
                GameObject block = Instantiate(spikes) as GameObject;
                block.transform.position = position;
                // Each spike entry has a third value, its Z rotation in degrees.
                block.transform.rotation = Quaternion.Euler(0, 0, int.Parse(pos[2]));
                block.transform.parent = blockObject.transform;
            }
        }
		
		// spawn the fall object at the character position
		string[] characterData = characterBlock.InnerText.Split(',');
		// The fall prefab is placed at the character's start cell and is the last object added
		// under World.
		Vector3 characterPosition = new Vector3(-3.36f + int.Parse(characterData[0]) * 0.42f, -2.52f + int.Parse(characterData[1]) * 0.42f, 0);

		GameObject fall_block = Instantiate(fall) as GameObject;
		fall_block.transform.position = characterPosition;
		fall_block.transform.parent = world.transform;

		// For example, level 12 with modified 5 stores Level_12 = 5. This happens only after the
		// whole level has been built.
		DataLoader.Instance.SetInt("Level_" + m_levelID, modified);

        // The key is built from the upper-cased costume name, for example a costume named "hat"
        // gives COSTUME_HAT_QUOTE; a level without a costume has an empty quote.
        LevelManager.Instance.m_quote = (costumeQuote != null) ? LocalizationManager.Instance.GetLocalizedText(costumeQuote) : "";
        // Falls back to the literal text "No quote source" when the quotesource element is absent.
        LevelManager.Instance.m_quoteSource = (quoteSource != null) ? quoteSource.InnerText : "No quote source";

		// Raised last, after the saved value and the quote are set, so listeners can read them
		// right away.
		if(onLevelDataLoadingComplete != null)
			onLevelDataLoadingComplete(true);
    }
}
