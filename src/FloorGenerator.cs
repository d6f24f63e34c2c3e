/*
 * Lays a seeded, winding track of floor pieces ahead of the player. Start seeds the random
 * generator and draws the first spawn and turn points. GeneratePieces then builds pieces from
 * currentPosition, bends each piece's far end by Perlin noise and places obstacles, the transition
 * text and finally the ending. Update calls GenerateNew as the player advances, which swaps the
 * oldest pieces for new ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FloorGenerator : Serializable
{
	public Transform floorSection;
	public Transform floorTripUp;
	public Transform floorWall;
	
	public int initialGenerator;
	
	Vector3 currentPosition = Vector3.zero;
	
	float perlinX;
	float perlinY;
	public float xMovement = 0.01f;
	public float yMovement = 0.01f;
	public float zMovement = 1.0f;
	
	public int straightPieces;
	
	List<Transform> pieces;
	
	/// <summary>
	/// Drift scale per piece on each axis; it stays 0 until the first turn point, so the track runs
	/// straight until then.
	/// </summary>
	float yDirection;
	float xDirection;
	/// <summary>
	/// Piece counts at which the x and y drift next change; each is pushed further ahead after it
	/// fires.
	/// </summary>
	int xDirectionChange;

	int yDirectionChange;
	
	int floorTripUpSpawnRate;
	int floorWallSpawnRate;
	
	//Obstacles
	//-1		means obstacle will not spawn
	public int seed;
	
	public int floorTripUpMinSpawn;
	public int floorTripUpMaxSpawn;
	
	public int floorWallMinSpawn;
	public int floorWallMaxSpawn;
	
	public int xDirChangeMin;
	public int xDirChangeMax;
	
	public int yDirChangeMin;
	public int yDirChangeMax;
	
	public float xPotentialChange;
	public float yPotentialChange;
	
	float nextGenerate = 100.0f;
	
	GameObject player;
	
	int totalFloorCount;
	public float totalLength;
	
	public Transform textObject;
	
	public UnityEngine.Object ending;
	
	int textPosition = 150;
	
	bool finished = false;
	
	bool textDisplayed = false;
	
	/// <summary>
	/// The field order here must match the indices read back in SetSerializedData.
	/// </summary>
	public override string GetSerializedData()
	{
		return seed+","+
				xMovement+","+
				yMovement+","+
				zMovement+","+
				straightPieces+","+
				floorTripUpMinSpawn+","+
				floorTripUpMaxSpawn+","+
				floorWallMinSpawn+","+
				floorWallMaxSpawn+","+
				xDirChangeMin+","+
				xDirChangeMax+","+
				yDirChangeMin+","+
				yDirChangeMax+","+
				xPotentialChange+","+
				yPotentialChange+","+
				totalLength;
	}
	
	public override void SetSerializedData(string[] data, System.Globalization.NumberFormatInfo nfi)
	{
		seed = int.Parse(data[0], nfi);
		xMovement = float.Parse(data[1], nfi);
		yMovement = float.Parse(data[2], nfi);
		zMovement = float.Parse(data[3], nfi);
		straightPieces = int.Parse(data[4], nfi);
		floorTripUpMinSpawn = int.Parse(data[5], nfi);
		floorTripUpMaxSpawn = int.Parse(data[6], nfi);
		floorWallMinSpawn = int.Parse(data[7], nfi);
		floorWallMaxSpawn = int.Parse(data[8], nfi);
		xDirChangeMin = int.Parse(data[9], nfi);
		xDirChangeMax = int.Parse(data[10], nfi);
		yDirChangeMin = int.Parse(data[11], nfi);
		yDirChangeMax = int.Parse(data[12], nfi);
		xPotentialChange = float.Parse(data[13], nfi);
		yPotentialChange = float.Parse(data[14], nfi);
		totalLength = float.Parse(data[15], nfi);
	}
	
	List<Transform> obstacles;
	
	// Use this for initialization
	protected void Start () 
	{		
		textDisplayed = false;
		// Seeding Unity's shared generator makes the draws below repeat for the same seed.
		UnityEngine.Random.seed = seed;
		// Integer Range excludes its max and returns min when min equals max, so setting both
		// bounds to -1 gives -1, the no-spawn marker.
		floorTripUpSpawnRate = UnityEngine.Random.Range(floorTripUpMinSpawn, floorTripUpMaxSpawn);
		floorWallSpawnRate = UnityEngine.Random.Range(floorWallMinSpawn, floorWallMaxSpawn);
		
		// Turn points are absolute piece counts: straightPieces 20 and a draw of 10 put the first
		// x change at piece 30.
		xDirectionChange = straightPieces + UnityEngine.Random.Range(xDirChangeMin, xDirChangeMax);
		yDirectionChange = straightPieces + UnityEngine.Random.Range(yDirChangeMin, yDirChangeMax);
		
		// Moves the first obstacle past the straight run; for example, a rate of 7 plus 20
		// straight pieces spawns it at piece 27.
		if(floorTripUpSpawnRate != -1) floorTripUpSpawnRate += straightPieces;
		if(floorWallSpawnRate != -1) floorWallSpawnRate += straightPieces;
		
		totalFloorCount = 0;
		
		player = GameObject.FindGameObjectWithTag("Player");
		
		pieces = new List<Transform>();
		
		obstacles = new List<Transform>();
		
		GeneratePieces(initialGenerator);
	}
	
	
	void GeneratePieces(int count)
	{
		// This is checked once per call, so a batch may run past totalLength. The ending is placed
		// 12 units beyond the last piece on the next call, and finished keeps it to one.
		if(totalFloorCount >= totalLength)
		{
			if(!finished)
			{
				finished = true;
				Instantiate(ending, currentPosition + Vector3.forward * 12, Quaternion.identity);
			}
			
			return;
		}
		
		// Indices of the mesh vertices treated as the piece's far end; the other vertices stay at
		// the near end, where the previous piece ended.
		int[] farVertices = new int[8] {2, 3, 5, 6, 9, 10, 13, 14};

		for(int x = 0; x < count; x++)
		{
			totalFloorCount++;
			
			// The count stays below the threshold until it reaches it, so this fires when the
			// count equals the turn point.
			if(totalFloorCount % xDirectionChange == 0)
			{
				xDirection = UnityEngine.Random.Range(-xPotentialChange, xPotentialChange);
				xDirectionChange += UnityEngine.Random.Range(xDirChangeMin, xDirChangeMax);
			}
			
			if(totalFloorCount % yDirectionChange == 0)
			{
				yDirection = UnityEngine.Random.Range(-yPotentialChange, yPotentialChange);
				yDirectionChange += UnityEngine.Random.Range(yDirChangeMin, yDirChangeMax);
			}
			
			if(totalFloorCount >= textPosition && !textDisplayed)
			{
				Transform text = (Transform)Instantiate(textObject, currentPosition + Vector3.up * 5, Quaternion.identity);

				if(GameManager.Instance.currentLevel == GameManager.Instance.totalLevels)
				{
					text.GetComponent<TypeText>().StartType("TRANSITION TO FREEDOM.");
				}
				else
				{
					text.GetComponent<TypeText>().StartType("TRANSITION TO CHAMBER " + (GameManager.Instance.currentLevel + 1));
				}
				textDisplayed = true;
			}
			
			if(floorTripUpSpawnRate != -1 && totalFloorCount % floorTripUpSpawnRate == 0)
			{
				floorTripUpSpawnRate += UnityEngine.Random.Range(floorTripUpMinSpawn, floorTripUpMaxSpawn);
				
				Transform tripUp = (Transform)Instantiate(floorTripUp, currentPosition, Quaternion.identity);
				
				obstacles.Add(tripUp);
			}
			if(floorWallSpawnRate != -1 && totalFloorCount % floorWallSpawnRate == 0)
			{
				floorWallSpawnRate += UnityEngine.Random.Range(floorWallMinSpawn, floorWallMaxSpawn);
				
				// The wall sits 3 units left or right at even odds and 2.5 units up.
				Transform wall = (Transform)Instantiate(floorWall, 
				                                               currentPosition + Vector3.right * 3 * (UnityEngine.Random.Range(0.0f, 1.0f) < 0.5f ? -1 : 1) + Vector3.up * 2.5f,
				                                               Quaternion.identity);
				
				obstacles.Add(wall);
			}
			
			Transform piece = (Transform)Instantiate(floorSection, transform.position, Quaternion.identity);
			
			piece.position = currentPosition;
			
			// Reading MeshFilter.mesh gives this piece its own mesh, so bending it leaves the
			// prefab and the other pieces unchanged.
			Mesh mesh = piece.GetComponent<MeshFilter>().mesh;
			Vector3[] vertices = mesh.vertices;
			
			Vector3 nextPositionChange = new Vector3(currentPosition.x,
			                                         currentPosition.y,
			                                         currentPosition.z + zMovement);
			
			if(totalFloorCount > straightPieces)
			{
				// PerlinNoise returns about 0 to 1, so the drift keeps the sign of its direction
				// and varies smoothly as perlinX and perlinY advance.
				nextPositionChange = new Vector3(currentPosition.x + (Mathf.PerlinNoise(perlinX, 0) * xDirection),
				                                 currentPosition.y + (Mathf.PerlinNoise(0, perlinY) * yDirection),
				                                 currentPosition.z + zMovement);
			}
			
			for(int i = 0; i < vertices.Length; i++)
			{
				if(Array.IndexOf(farVertices, i) != -1)
				{
					// Far vertices shift by the drift in x and y and take local z equal to
					// zMovement. With zMovement 1 and an x drift of 0.3, they end 0.3 to the right
					// at z 1, which is where the next piece starts.
					vertices[i] = new Vector3(vertices[i].x + nextPositionChange.x - currentPosition.x,
				                   			  vertices[i].y + nextPositionChange.y - currentPosition.y,
				                   			  nextPositionChange.z - currentPosition.z);
				}
			}
			
			perlinX += xMovement;
			perlinY += yMovement;
			
			currentPosition = nextPositionChange;
			
			mesh.vertices = vertices;
			mesh.RecalculateBounds();
			
			MeshCollider collide = piece.collider as MeshCollider;
			collide.sharedMesh = mesh;
			
			pieces.Add(piece);
		}
	}
	
	/// <summary>
	/// Destroys the oldest count pieces, so the list must hold at least that many. It then builds
	/// count new pieces and removes obstacles more than 20 units behind the player.
	/// </summary>
	public void GenerateNew(int count)
	{
		for(int x = 0; x < count; x++)
		{
			Destroy(pieces[x].gameObject);
		}
		
		pieces.RemoveRange(0, count);
		
		GeneratePieces(count);
		
		for(int i = obstacles.Count - 1; i >= 0; i--)
		{
			if(player.transform.position.z - 20 > obstacles[i].position.z)
			{
				Destroy(obstacles[i].gameObject);
				obstacles.RemoveAt(i);
			}
		}
	}
	
	protected void Update()
	{
		if(player != null)
		{
			// nextGenerate starts at 100, so the first batch is recycled once the player passes z
			// 120 and the next at z 220.
			if(player.transform.position.z > nextGenerate + 20)
			{
				GenerateNew(100);
				nextGenerate += 100.0f;
			}
		}
	}
}
