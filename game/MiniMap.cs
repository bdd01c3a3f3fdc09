/*
 * Draws a top-down minimap from a camera that renders into a texture, and overlays markers for
 * companions, enemies and containers. The single instance is stored at initialize and reached
 * through static methods that reset how many frames the camera keeps rendering. update sizes the
 * camera from the generated map bounds and picks the part of the texture around the player. render
 * counts down that draw budget, turns the camera off when it runs out and draws markers that fade
 * near the edge. Nothing updates or draws until ReadyForThis is set.
 */
using UnityEngine;
using System;

[System.Serializable]
[ExecuteInEditMode]
public class MiniMap : UAnimatedSprite {
	public Camera minimapCamera;
	public Vector3 playerPos;
	public Texture companionTexRef;
	bool rendered = false;
	/// <summary>
	/// Frames left in which render keeps the camera enabled; the camera stays on only while this is
	/// above 1.
	/// </summary>
	public int drawCamera = 0;
	[System.NonSerialized]
	public static bool ReadyForThis = false;

	public float width = 150;
	public float height = 150;
	float mapSize = 0;

	/// <summary>
	/// The texture size (1024) and the shown minimap size (130), both in pixels, drive the scale
	/// maths in update.
	/// </summary>
	[System.NonSerialized] static private int MIN_DRAWS = 30;
	[System.NonSerialized] static private float minimapPixelSize = 130;
	[System.NonSerialized] static private float texturePixelSize = 1024;
	
	[System.NonSerialized] private static MiniMap instance;
	
	private int lastMapType;
	private int lastMapID;
	
	public static MiniMap Get() {
		return instance;
	}
	
	public float visibleArea;
	public float sizeFactor = 1;
	public float scaleFactor = 1;
	public float moveFactor = 1;
	
	public float offX = 0;
	public float offY = 0;

	private float maxDist;
	private float minDist;

	public Color clrCompanions;
	public Color clrEnemies;
	public Color clrContainers;
	public Color clrQuestItem;

	/// <summary>
	/// Delay in render frames once ReadyForThis turns true; render sets it to 100 on every frame
	/// while not ready.
	/// </summary>
	private int contadorLoco;
	
	public virtual void OnApplicationFocus() {
		forceRedraw();
	}
	
	/// <summary>
	/// Sets the redraw budget without replacing the camera's texture.
	/// </summary>
	public static void forceRedrawCustom(int count) {
		instance.drawCamera = count;
	}
	
	public static void forceRedraw() {
		// A fresh RenderTexture with the same size, depth and format replaces the target, and the
		// sprite is pointed at it so it shows the new render.
		instance.minimapCamera.targetTexture = new RenderTexture(instance.minimapCamera.targetTexture.width, instance.minimapCamera.targetTexture.height, instance.minimapCamera.targetTexture.depth, instance.minimapCamera.targetTexture.format);
		instance.animatedSprite.texture = instance.minimapCamera.targetTexture;
		
		instance.drawCamera = MIN_DRAWS;
	}

	/************************
	 **                    **
	 **  Core Methods      **
	 **                    **
	 ************************/
	public override void initialize () {
		instance = this;
		base.initialize();

		animatedSprite.animation.animated = true;
		animatedSprite.animation.frameWidth = (int)width;
		animatedSprite.animation.frameHeight = (int)height;
	}
	/**
	 * Updates the minimap camera and the part of the rendered map shown around the player.
	 */
	public override void update (Vector3 tPosition, Vector3 tScale) {
		if (PlayerController.getPlayer() == null)
			return;

		if (!ReadyForThis)
			return;

		// A change of map type or ID turns the camera back on so the new map gets rendered.
		if (lastMapType != QuestSystem.mapType || lastMapID != QuestSystem.mapID) {
			lastMapType = QuestSystem.mapType;
			lastMapID = QuestSystem.mapID;
			minimapCamera.enabled = true;
			rendered = false;
		}
		
		/** determines the map height and top with correct matching and no scale problems
		 */
		var measureFactor = 1.414f; //the value 1.414 means exactly 141% so it works as a unifier factor to make all measures match
		//the right is and left are local relative I used local ones because the scene is rotated so I need a small tweaking on the geometry
		var local_right = (Generator.mapLeft) * measureFactor;
		var local_left = ((Generator.mapLeft + Generator.mapWidth)) * measureFactor;
		//the top and bottom are local too for same reason
		var local_up = (Generator.mapTop) * measureFactor;
		var local_down = (Generator.mapTop - Generator.mapHeight) * measureFactor;
		//the final measures are calculated by finding the greatest of the horizontal and vertical sizes	
		float local_width = -local_right <= local_left ? local_left : -local_right;
		float local_height = local_up <= -local_down ? -local_down : local_up;
		//width and height are twice the greatest measure
		local_width *= 2;
		local_height *= 2;
		//now the measure for the map size is defined as the greatest value between the width and height
		mapSize = local_width <= local_height? local_height : local_width;
		
		minimapCamera.transform.position = new Vector3 (Generator.mapDimensions.x + Generator.mapDimensions.width / 2, 6, Generator.mapDimensions.y + Generator.mapDimensions.height / 2);
		
		offX = -(Generator.mapDimensions.x + Generator.mapDimensions.width / 2);
		offY = -(Generator.mapDimensions.y + Generator.mapDimensions.height / 2);
		
		// When mapSize is zero, the previous factors stay. With mapSize 100 and visibleArea 40,
		// scaleFactor is 100*130/(40*1024) ≈ 0.317 and moveFactor is 3.25.
		if (mapSize != 0) {
			sizeFactor = mapSize / visibleArea;
			scaleFactor = mapSize * minimapPixelSize / (visibleArea * texturePixelSize);
			moveFactor = minimapPixelSize / visibleArea;
		}
		
		// Orthographic size is half the view height, so the camera frames exactly mapSize.
		minimapCamera.orthographicSize = mapSize / 2;
		
		rendered = true;
		playerPos = PlayerController.getPlayer().transform.position;
		
		if (!minimapCamera) return;
		
		base.update(tPosition, tScale);
		if (animatedSprite != null)
			animatedSprite.update ();
		
		Vector3 scale = gameObject.transform.localScale;
		scale.x = scaleFactor;
		scale.y = scaleFactor;
		gameObject.transform.localScale = scale;
		
		// Dividing by the scale keeps the window at width by height on screen: 150/0.317 gives a
		// 473-pixel frame, which is drawn back at 150.
		animatedSprite.animation.frameWidth = (int)(width / scaleFactor);
		animatedSprite.animation.frameHeight = (int)(height / scaleFactor);
		
		// The frame is centred in the texture and shifted by the player's offset from the camera
		// centre; the z offset is subtracted, so it moves the frame the opposite way to x.
		animatedSprite.animation.frameOffset = new Vector2(texturePixelSize / 2 - animatedSprite.animation.frameWidth / 2f + (playerPos.x + offX) * moveFactor / scaleFactor, texturePixelSize / 2 - animatedSprite.animation.frameHeight / 2f - (playerPos.z + offY) * moveFactor / scaleFactor);
		
		// Markers fade between 90% and 100% of half the rectangle's smaller side and are hidden
		// beyond it.
		maxDist = (rectum.width >= rectum.height ? rectum.height : rectum.width) / 2;
		minDist = maxDist  * 0.9f;
	}
	
	/**
	 * Draws the map and the markers of companions, enemies and containers.
	 */
	public override void render (Color parentColor) {
		if (ReadyForThis) {
			if (contadorLoco > 0) {
				contadorLoco--;
			} else {
				if (drawCamera > 0 && mapSize != 0) {
					sizeFactor = mapSize / visibleArea;
					scaleFactor = mapSize * minimapPixelSize / (visibleArea * texturePixelSize);
					moveFactor = minimapPixelSize / visibleArea;
				}
				
				// The camera renders only while more than one draw remains, so it stops one frame
				// before the budget runs out.
				minimapCamera.enabled = drawCamera > 1;
				
				if(drawCamera > 0) {
					drawCamera--;
				}
				
				animatedSprite.render(rectum, drawScale);
				base.render (parentColor);
				
				var companions = CompanionManager.getManager().getList();
				for(var i = 0; !ReferenceEquals(companions,null) && i<companions.length; i++) {
					var c = (companions[i] as Symeria);
					if(c) 
						drawMinimapObjectReference (c.transform.position, clrCompanions);
				}
				
				var enemies = EntityManager.getManager().GetEnemies();
				for(var i = 0; !ReferenceEquals(enemies,null) && i<enemies.length; i++) {
					var e = enemies[i] as GameObject;
					// Dead enemies and those carrying MimicMonsterEnemyBehaviour get no marker.
					if(e && ((EntityMain)e.GetComponent(typeof(EntityMain))).IsAlive() && ((MimicMonsterEnemyBehaviour)e.GetComponent(typeof(MimicMonsterEnemyBehaviour))) == null)
						drawMinimapObjectReference (e.transform.position, clrEnemies);
				}
				
				var containers = EntityManager.getManager().GetContainers();
				for(var i = 0; !ReferenceEquals(containers,null) && i<containers.length; i++) {
					GameObject c = containers[i] as GameObject;
					if(c && ((ContainerBehaviour) c.GetComponent (typeof(ContainerBehaviour))).IsOpenable())
						drawMinimapObjectReference (c.transform.position, clrContainers);
				}
			}
		}
		else
		{
			contadorLoco = 100;
			drawCamera = MIN_DRAWS;
		}
	}
	
	public virtual void drawMinimapObjectReference (Vector3 objPos, Color clr) {
		// Offsets from the player, in minimap pixels, are turned into screen space by drawScale
		// over the object's scale; the 3-pixel shift centres the 6-pixel marker.
		Vector3 offsets = (objPos - playerPos) * moveFactor;
		
		Vector3 drawPos = new Vector3(rectum.x + rectum.width / 2 - 3 + offsets.x * drawScale.y / transform.localScale.y, (rectum.y + rectum.height / 2) - 3 - offsets.z * drawScale.y / transform.localScale.y);
		
		float dist = Mathf.Sqrt((offsets.x * offsets.x) + (offsets.z * offsets.z)) * drawScale.y / transform.localScale.y;
		float distPercent = 1;
		
		// With maxDist 65, minDist is 58.5, so a marker at 61.75 gets alpha 0.5.
		if (dist < minDist) distPercent = 1;
		else if (dist < maxDist) distPercent = 1 - ((dist - minDist) / (maxDist - minDist));
		else return;
		
		GUI.depth = 100;
		GUI.color = new Color(clr.r, clr.g, clr.b, distPercent);
		GUI.DrawTexture(new Rect(drawPos.x, drawPos.y, 6, 6), companionTexRef);
	}
}
