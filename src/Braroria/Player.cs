/*
 * Runs the player: Start restores position and health, armour and hunger from saved keys, then
 * leaves the component disabled until WorldReady schedules SpawnIntoWorld, which places the player
 * on ground in the starting chunk and turns movement, input and the HUD on. Each frame Update
 * fills the stat bars in over statIntroTime, swings the tool or block while Destroy is held, and
 * lifts the player back up after falling below y 0. BlockClicked turns a click into a durability
 * change scaled by the held tool. On quit, position, facing, region, chunk and stats are written
 * back under the keys Start reads.
 */
using UnityEngine;
using CnControls;
using ZalmeRa;
using Moving;
using Braroria.Screens;
using Braroria;

namespace Braroria
{
	public class Player : MonoBehaviour
	{		
		/// <summary>
		/// Assigned in Start; OnApplicationQuit reads the position through it.
		/// </summary>
		public static Player Instance;
		[Tooltip("How long to wait before placing blocks again whilst holding the mouse down")]
		public float holdingDelay = 0.5f;
		[Tooltip("The max clicking speed")]
		public float clickingDelay = 0.25f;
		Transform mainCamera;

		public int maxHealth = 100;
		public int maxArmour = 100;
		public int maxHunger = 100;

		/// <summary>
		/// These start at zero and the Update methods add to them, so Start's first UpdateHealth,
		/// UpdateArmour and UpdateHunger calls set them to the saved or maximum value.
		/// </summary>
		float health;
		float armour;
		float hunger;
		
		/// <summary>
		/// The order here matters: GetDirectionFacing casts the winning index plus 2 straight to
		/// Direction.
		/// </summary>
		Vector3[] compass = new Vector3[]{ Vector3.left, Vector3.right, Vector3.forward, Vector3.back };
		
		[Tooltip("At what speed should we start taking fall damage. This should be negative! You can use the max fall speed of the motor as well if you prefer")]
		public float minFallingDamageSpeed;
		[Tooltip("At what speed should we start taking fall damage. This should be negative! You can use the max fall speed of the motor as well if you prefer")]
		public float maxFallingDamageSpeed;
		[Tooltip("How much damage is taken from falling")]
		public float damageAtMinSpeed;
		[Tooltip("How much damage is taken from falling")]
		public float damageAtMaxSpeed;

		/// <summary>
		/// Stays zero until the first Update, so GetDirectionFacing before spawn sees equal
		/// alignment on every axis and returns the first entry.
		/// </summary>
		Vector3 lastCameraDirection = Vector3.zero;

		/// <summary>
		/// Counts up from 0 to statIntroTime in Update, then is set to -1; the Update methods write
		/// to the HUD bars only after that, while the intro drives the bars itself.
		/// </summary>
		float currentStatIntroTime;
		[Tooltip("This is how long it takes for health etc to go from 0 to max value when loading a game")]
		public float statIntroTime = 1;

		public MouseLook[] mouseInput;

		[HideInInspector]
		public Tools currentTool;
		public bool enableFlying;

		public Animator toolAnimation;
		public Animator blockAnimation;
		/// <summary>
		/// Reads currentTool.type, so a tool must have been set before this is used.
		/// </summary>
		Animator CurrentAnimation
		{
			get
			{
				if(currentTool.type == ToolType.Block)
				{
					return blockAnimation;
				}

				return toolAnimation;
			}
		}
		public Item currentBlockVisuals;
		public Transform toolPosition;
		GameObject currentToolObject;

		public float worldSpawnDelay;

		/// <summary>
		/// Set when the position is unknown or underground; SpawnIntoWorld then drops the player
		/// onto the ground at the starting chunk's centre instead of using the saved position.
		/// </summary>
		bool lookingForGround;

		[HideInInspector]
		public new Transform transform;
		public CharacterMotor motor;
		
		void Start ()
		{
			Instance = this;

			transform = base.transform;

			if(Saving.HasKey("playerPosition"))
			{
				transform.position = GameData.Instance.playerStartingPosition;
				transform.forward = GameData.Instance.playerStartingDirection;
				
				//If the player is in the ground move him up
				if(transform.position.y < 0)
				{
					// Placed above the whole world so nothing overlaps the player before
					// SpawnIntoWorld finds the ground.
					transform.position = new Vector3(transform.position.x, WorldSettings.Instance.totalWorldHeight + 1, transform.position.z);
					lookingForGround = true;
				}
			}
			else
			{
				// With no saved position the player starts one unit above the highest possible
				// terrain.
				transform.position = new Vector3(transform.position.x, (WorldSettings.Instance.seaLevel + WorldSettings.Instance.maxTerrainHeight) + 1, transform.position.z);
				lookingForGround = true;
			}

			// A saved value of 0 leaves the stat at 0, since the value is added to the zeroed
			// field.
			if(Saving.HasKey("playerHealth"))
			{
				UpdateHealth(Saving.GetFloat("playerHealth"));
			}
			else
			{
				UpdateHealth(maxHealth);
			}

			if(Saving.HasKey("playerArmour"))
			{
				UpdateArmour(Saving.GetFloat("playerArmour"));
			}
			else
			{
				UpdateArmour(maxArmour);
			}

			if(Saving.HasKey("playerHunger"))
			{
				UpdateHunger(Saving.GetFloat("playerHunger"));
			}
			else
			{
				UpdateHunger(maxHunger);
			}
			
			// Both animators stay off until a swing or tool change turns one on.
			toolAnimation.enabled = false;
			blockAnimation.enabled = false;
			
			EnableFlying();
		
			HUDScreen.Instance.CheckForTools();

			//Cache the main camera
			mainCamera = Camera.main.transform;
			
			//Start disabled until the world has loaded
			enabled = false;
			// Mouse look is switched on even though this component stays disabled until spawn.
			DisableEnableCamera(true);
		}

		/// <summary>
		/// Only sets swimming speed and jump multiplier to 1 when enableFlying is set; it never
		/// sets them back.
		/// </summary>
		public void EnableFlying()
		{
			if(enableFlying)
			{
				motor.swimming.swimmingSpeed = 1;
				motor.swimming.jumpingMultiplier = 1;
			}
		}

		public void Teleport(Vector3 position)
		{
			transform.position = position;

			// SimpleMove takes a speed, so a zero speed settles the controller where it was put.
			motor.controller.SimpleMove(Vector3.zero);
		}

		/// <summary>
		/// Waits for the loading fade's first transition plus worldSpawnDelay, so the player
		/// appears after the world has faded in.
		/// </summary>
		public void WorldReady()
		{
			if(ChunkManager.Instance.chunkObject.spawningFade != null)
			{
				Invoke("SpawnIntoWorld", ChunkManager.Instance.chunkObject.spawningFade.FirstTransition.transitionInTime + worldSpawnDelay);
			}
			else
			{
				Invoke("SpawnIntoWorld", worldSpawnDelay);
			}
		}
		
		/// <summary>
		/// Uses enabled as the spawned flag: it is false from Start until the spawn succeeds, so
		/// repeated calls do nothing afterwards.
		/// </summary>
		void SpawnIntoWorld()
		{
			//Don't let the player spawn in if he is already spawned!
			if(!enabled)
			{
				Chunk chunk = ChunkManager.Instance.GetChunk(new Index(GameData.Instance.playerStartingRegion.X, 0, GameData.Instance.playerStartingRegion.Z), new Index(GameData.Instance.playerStartingChunk.X, GameData.Instance.playerStartingChunk.Y, GameData.Instance.playerStartingChunk.Z));
				
				// The loop runs again only when the starting chunk is missing and the origin chunk
				// is fully generated and meshed; if that chunk is not ready, the method ends with
				// the player parked at the world top and still disabled.
				bool retry = true;
				while(retry)
				{
					retry = false;

					if(chunk != null)
					{
						if(lookingForGround)
						{
							// The chunk's index plus half its width gives the centre column; the
							// player is put half a unit above that column's ground height.
							Teleport(new Vector3(chunk.indexX + ChunkManager.HalfChunkWidth, chunk.GetGroundPosition(ChunkManager.HalfChunkWidth, ChunkManager.HalfChunkWidth) + 0.5f, chunk.indexZ + ChunkManager.HalfChunkWidth));
						}
						
						// Cleared on every spawn so a saved surface position is kept and later
						// spawns do not teleport.
						lookingForGround = false;
						
						motor.enabled = true;

						UIManager.Instance.loadingWorldOverlay.TriggerFadeOut();

						enabled = true;
						DisableEnableCamera(true);
						
						HUDScreen.Instance.Show();
					}
					else
					{
						Debug.LogError("Failed to find starting chunk! Moving player to world start");
						
						transform.position = new Vector3(0, WorldSettings.Instance.totalWorldHeight, 0);
						
						chunk = ChunkManager.Instance.GetChunk(new Index(), new Index(0, WorldSettings.Instance.groundLevelChunkY, 0));
						
						//If the world start chunk is ready spawn there instead
						if(chunk != null && !chunk.meshNeedsBuilt && !chunk.meshNeedsCalculated && !chunk.terrainNeedsGenerated)
						{
							retry = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Only the upper bound is clamped: 90 plus 20 with maxHealth 100 gives 100, while negative
		/// totals pass through unchanged. The bar shows health / maxHealth times the bar's
		/// maxValue.
		/// </summary>
		public void UpdateHealth(float amount)
		{
			health += amount;

			if(health > maxHealth)
			{
				health = maxHealth;
			}

			if(currentStatIntroTime < 0)
			HUDScreen.Instance.healthBar.CurrentValue = ((health / maxHealth) * HUDScreen.Instance.healthBar.maxValue);
		}

		/// <summary>
		/// Unlike health, armour is not clamped to maxArmour.
		/// </summary>
		public void UpdateArmour(float change)
		{
			armour += change;

			if(currentStatIntroTime < 0)
			HUDScreen.Instance.armourBar.CurrentValue = ((armour / maxArmour) * HUDScreen.Instance.armourBar.maxValue);
		}

		public void UpdateHunger(float change)
		{
			hunger += change;
			
			if(currentStatIntroTime < 0)
			HUDScreen.Instance.hungerBar.CurrentValue = ((hunger / maxHunger) * HUDScreen.Instance.hungerBar.maxValue);
		}

		/// <summary>
		/// The old animator is disabled before currentTool is replaced, because CurrentAnimation
		/// picks its animator from currentTool.
		/// </summary>
		public void SetCurrentTool(Tools currentTool, ItemData item)
		{
			CurrentAnimation.enabled = false;

			this.currentTool = currentTool;
			
			if(currentTool.type != ToolType.None)
			{
				// Rebind sets up an animator that has not been initialized yet before it is driven
				// below.
				if(!CurrentAnimation.isInitialized)
				{
					CurrentAnimation.Rebind();
				}

				if(currentTool.type == ToolType.Block)
				{
					currentBlockVisuals.gameObject.SetActive(true);
					if(currentToolObject != null)
					currentToolObject.gameObject.SetActive(false);
					// The block model takes its item and block type from the HUD's current item,
					// not from the item argument.
					currentBlockVisuals.blockRenderer.itemType = HUDScreen.Instance.GetCurrentItem().type;
					currentBlockVisuals.blockRenderer.blockType = HUDScreen.Instance.GetCurrentItem().blockType;
					currentBlockVisuals.blockRenderer.Create();

					// Resetting playback time and stepping the animator once puts the held model
					// back in its rest pose.
					CurrentAnimation.playbackTime = 0;
					CurrentAnimation.Update(Time.deltaTime);
				}
				else
				{
					currentBlockVisuals.gameObject.SetActive(false); 
					// The previous tool model is destroyed on every switch to a non-block tool,
					// and a new one is built from the database by item type.
					Destroy(currentToolObject);

					if(item != null)
					{
						if(ItemDatabase.Instance.toolModels[(int)item.type] != null)
						{
							currentToolObject = Instantiate(ItemDatabase.Instance.toolModels[(int)item.type]); 
							currentToolObject.transform.SetParent(toolPosition, false, false);
							currentToolObject.transform.localPosition = Vector3.zero;

							currentToolObject.layer = LayerMask.NameToLayer("CarriedItem");

							CurrentAnimation.playbackTime = 0;
							CurrentAnimation.Update(Time.deltaTime);

							// Only direct children get the CarriedItem layer; deeper descendants
							// keep their own layer.
							for(int i = 0; i < currentToolObject.transform.childCount; i++)
							{
								currentToolObject.transform.GetChild(i).gameObject.layer = currentToolObject.layer;
							}
						}
						else
						{
							Debug.LogError("Missing model for tool: " + currentTool.type + "\nYou can assign a model in the Item Database");
						}
					}
				}
			}
			else
			{
				currentBlockVisuals.gameObject.SetActive(false); 
				if(currentToolObject != null)
				currentToolObject.gameObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// While clicking is disabled any motor velocity closes the open GUI, and the rest of the
		/// frame is skipped, including the below-ground check.
		/// </summary>
		void Update ()
		{
			if(BlockEvents.clickingDisabled)
			{
				if(motor.movement.velocity != Vector3.zero)
					UIManager.Instance.CloseGUI();
				return;
			}
			
			//Intro to health guage
			if(currentStatIntroTime > -1)
			{
				// Example: statIntroTime 1, 0.5 s elapsed, health 80 of 100, bar maxValue 100
				// gives a bar value of 0.5 × 0.8 × 100 = 40.
				if(currentStatIntroTime < statIntroTime)
				{
					currentStatIntroTime += Time.deltaTime;

					HUDScreen.Instance.armourBar.CurrentValue = (currentStatIntroTime / statIntroTime) * (armour / maxArmour) * HUDScreen.Instance.armourBar.maxValue;
					HUDScreen.Instance.healthBar.CurrentValue = (currentStatIntroTime / statIntroTime) * (health / maxHealth) * HUDScreen.Instance.healthBar.maxValue;
					HUDScreen.Instance.hungerBar.CurrentValue = (currentStatIntroTime / statIntroTime) * (hunger / maxHunger) * HUDScreen.Instance.hungerBar.maxValue;
				}
				else
				{
					HUDScreen.Instance.armourBar.CurrentValue = ((armour / maxArmour) * HUDScreen.Instance.armourBar.maxValue);
					HUDScreen.Instance.healthBar.CurrentValue = ((health / maxHealth) * HUDScreen.Instance.healthBar.maxValue);
					HUDScreen.Instance.hungerBar.CurrentValue = ((hunger / maxHunger) * HUDScreen.Instance.hungerBar.maxValue);

					// Ends the intro and lets the Update methods write the bars directly.
					currentStatIntroTime = -1;
				}
			}
			
			// The second half of this condition also needs Destroy held, so the whole test is true
			// whenever Destroy is held.
			if(CnInputManager.GetButton("Destroy") || (CnInputManager.GetButton("Destroy") && CurrentAnimation.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f && !CurrentAnimation.IsInTransition(0)))
			{
				CurrentAnimation.enabled = true;
				CurrentAnimation.Play(0);
			}
			
			// Keypad plus and minus change the motor's max forward speed by 1, and X prints the
			// mesh block count.
			if(Input.GetKeyDown(KeyCode.KeypadPlus))
			{
				motor.movement.maxForwardSpeed += 1f;
				Debug.LogError("New Max Speed: " + motor.movement.maxForwardSpeed);
			}
			
			if(Input.GetKeyDown(KeyCode.KeypadMinus))
			{
				motor.movement.maxForwardSpeed -= 1f;
				Debug.LogError("New Max Speed: " + motor.movement.maxForwardSpeed);
			}
			
			// Pressing Space switches the motor on; ButtonJump does the same from a UI button.
			if(Input.GetKeyDown(KeyCode.Space))
			{
				motor.enabled = true;
			}
			
			if(Input.GetKeyDown(KeyCode.X))
			{
				Debug.LogError("Block Count:" + ChunkMeshCreator.blockCount);
			}
			
			//If we are falling through the ground move us back up
			if(transform.position.y < 0)
			{
				int localX, localZ;
				
				// Casting to int truncates toward zero and C# % keeps the sign, so negatives are
				// wrapped: with width 16, x −3.7 gives −3, then 13.
				localX = ((int)transform.position.x % ChunkManager.Instance.chunkWidth);
				localZ = ((int)transform.position.z % ChunkManager.Instance.chunkWidth);
				
				if(localX < 0)
					localX += ChunkManager.Instance.chunkWidth;
				if(localZ < 0)
					localZ += ChunkManager.Instance.chunkWidth;
				
				// Looks up the chunk at ground-level height in this column; the player goes 1.5
				// above its ground, or to the world top if that chunk is not loaded.
				Chunk safetyChunk = ChunkManager.Instance.PositionToChunk(new Vector3(transform.position.x, WorldSettings.Instance.groundLevelChunkY * ChunkManager.Instance.chunkHeight, transform.position.z));
				
				if(safetyChunk != null)
				{
					transform.position = new Vector3(transform.position.x, 1.5f + safetyChunk.GetGroundPosition(localX, localZ) + safetyChunk.indexY, transform.position.z);
				}
				else
				{
					transform.position = new Vector3(transform.position.x, WorldSettings.Instance.totalWorldHeight, transform.position.z);
				}
			}
			
			// Stored after all movement so GetDirectionFacing sees the last frame's camera facing.
			lastCameraDirection = mainCamera.forward;
		}
		
		public void ButtonJump()
		{
			motor.enabled = true;
		}
		
		/// <summary>
		/// Same effect as holding Destroy for one frame, for on-screen controls.
		/// </summary>
		public void ButtonDestroy()
		{
			CurrentAnimation.enabled = true;
			CurrentAnimation.Play(0);
		}
		
		/// <summary>
		/// Only hits while moving down faster than minFallingDamageSpeed count; both limits are
		/// negative.
		/// </summary>
		void OnControllerColliderHit(ControllerColliderHit hit)
		{
			//Check if the player is moving down
			if(hit.moveDirection.y < 0 && motor.movement.velocity.y < minFallingDamageSpeed)
			{
				// Example: min −10, max −20, velocity −15 gives t = (−5)/(−10) = 0.5, halfway
				// between the two damages. Mathf.Lerp clamps t, so faster falls take
				// damageAtMaxSpeed. The result is added to health, so health only drops when the
				// lerped value is negative.
				UpdateHealth(Mathf.Lerp(damageAtMinSpeed, damageAtMaxSpeed, (motor.movement.velocity.y - minFallingDamageSpeed) / (maxFallingDamageSpeed - minFallingDamageSpeed)));
			}
		}

		/// <summary>
		/// Durability changes by 1 with no tool; with a tool it changes by the strength matching
		/// the block's subtype, and subtypes not listed keep 1.
		/// </summary>
		public void BlockClicked(BlockInfo block)
		{
			float durabilityChange = 1;

			if(currentTool == null)
			{
				durabilityChange = 1;
			}
			else
			{
				BlockSubType subType = BlockDatabase.Instance.blockSubTypes[(int)block.GetBlockTypeSimple()];

				// A hoe turns shovelled blocks into tilled dirt and returns without changing
				// durability; clicking tilled dirt does nothing.
				if(currentTool.type == ToolType.Hoe)
				{
					if(block.GetBlockTypeSimple() == BlockType.TilledDirt)
					{
						return;
					}
					else if(subType == BlockSubType.Shovelled)
					{
						Block.ChangeBlock(block, BlockType.TilledDirt, true);
						return;
					}
					else
					{
						durabilityChange = 1;
					}
				}
				else
				{
					switch(subType)
					{
					case BlockSubType.Chopped:
						durabilityChange = currentTool.choppingStrength;
						break;
					case BlockSubType.Attacked:
						durabilityChange = currentTool.attackingStrength;
						break;
					case BlockSubType.Mined:
						durabilityChange = currentTool.miningStrength;
						break;
					case BlockSubType.Shovelled:
						durabilityChange = currentTool.shovellingStrength;
						break;
					}
				}
			}

			// The int cast truncates, so a strength of 2.7 changes durability by 2.
			DurabilityManager.Instance.ChangeDurability(block, (int)durabilityChange, true);
		}

		/// <summary>
		/// Replays the swing while Destroy is still held, so holding the button keeps swinging.
		/// </summary>
		public void ToolAnimationFinished()
		{
			if(CnInputManager.GetButton("Destroy"))
			{
				CurrentAnimation.Play(0);
			}
		}
		
		public void DisableEnableCamera(bool enable)
		{
			for(int i = 0; i < mouseInput.Length; i++)
			{
				mouseInput[i].enabled = enable;
			}
		}
		
		/// <summary>
		/// Returns the horizontal axis with the largest dot product against the last camera facing;
		/// ties keep the earlier entry.
		/// </summary>
		public Direction GetDirectionFacing(bool invertFrontAndBack)
		{
			float highestCompass = Mathf.NegativeInfinity;
			
			int highestCompassIndex = 0;
			
			//Get the compass direction we are currently facing
			for(int i = 0; i < compass.Length; i++)
			{
				float alignment = Vector3.Dot(lastCameraDirection, compass[i]);
				
				if(alignment > highestCompass)
				{
					highestCompass = alignment;
					highestCompassIndex = i;
				}
			}
			
			// Example: facing (0.3, −0.5, 0.8) scores −0.3, 0.3, 0.8 and −0.8, so index 2 wins and
			// becomes Direction value 4.
			Direction side = (Direction)(highestCompassIndex + 2);
			
			//We need to flip front and back round as when looking down the z axis the camera is backwards, but in actual fact it is facing forwards
			if(invertFrontAndBack)
			{
				if(side == Direction.Front)
				{
					side = Direction.Back;
				}
				else if(side == Direction.Back)
				{
					side = Direction.Front;
				}
			}
			
			return side;
		}
		
		/// <summary>
		/// Makes the position chunk-local by subtracting the chunk's index, then reports true if
		/// any of the four side neighbours is a ladder block; with no current chunk it returns
		/// false.
		/// </summary>
		public bool CanClimbHigher()
		{
			Index playerBlockIndex = new Index(transform.position);
			
			Chunk playerChunk = ChunkManager.Instance.GetPlayersChunk();
			
			if(playerChunk != null)
			{
			playerBlockIndex.X -= playerChunk.indexX;
			playerBlockIndex.Y -= playerChunk.indexY;
			playerBlockIndex.Z -= playerChunk.indexZ;
			
			if(playerChunk.GetBlock(playerBlockIndex.GetAdjacentIndex(Direction.Left)).eventType == BlockEventType.Ladder)
				return true;
			else if(playerChunk.GetBlock(playerBlockIndex.GetAdjacentIndex(Direction.Right)).eventType == BlockEventType.Ladder)
				return true;
			else if(playerChunk.GetBlock(playerBlockIndex.GetAdjacentIndex(Direction.Front)).eventType == BlockEventType.Ladder)
				return true;
			else if(playerChunk.GetBlock(playerBlockIndex.GetAdjacentIndex(Direction.Back)).eventType == BlockEventType.Ladder)
				return true;
			}


			
			return false;
		}

		void OnApplicationQuit()
		{
			// Divides world position by chunk size to get fractional chunk coordinates; with width
			// 16, x 400 becomes 25, and region x becomes 25 / 24 ≈ 1.04.
			Vector3 currentChunkPosition = new Vector3(Instance.transform.position.x / ChunkManager.Instance.chunkWidth, Instance.transform.position.y / ChunkManager.Instance.chunkHeight, Instance.transform.position.z / ChunkManager.Instance.chunkWidth);
			
			Saving.SetVector3("playerPosition", Instance.transform.position);
			// The facing is stored scaled by 1000.
			Saving.SetVector3("playerDirection", Instance.transform.forward * 1000);
			Saving.SetVector3("playerRegion", new Vector3(currentChunkPosition.x / RegionData.Instance.regionSize, 0, currentChunkPosition.z / RegionData.Instance.regionSize));
			Index playerStartChunk = new Index(currentChunkPosition);
			playerStartChunk.Clamp(RegionData.Instance.regionSize);
			Saving.SetVector3("playerChunk", playerStartChunk.ToVector3());

			Saving.SetFloat("playerHealth", health);
			Saving.SetFloat("playerArmour", armour);
			Saving.SetFloat("playerHunger", hunger);
		}
	}
}
