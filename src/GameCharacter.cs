/*
 * Holds a dialogue character's emotions and draws them as layered sprites. For each emotion name,
 * GameCharacter keeps the resource names of the body, hands, brows, eyes, mouth and accessory
 * parts, plus the index of the current emotion. GameCharacterController loads those parts from a
 * folder named by the character id, gives each one an alpha mask material and places the body on
 * screen. SpawnedItem and InventoryItemData keep a position as three floats for saving.
 */
using UnityEngine;
using System.Collections.Generic;
public class GameCharacter{
	public string id;
	public string charName;
	private List<Emotion> emotions;
	/// <summary>
	/// This is the index of the current emotion; it stays -1 until the first emotion is added.
	/// </summary>
	public int emotionId;
	public bool visible;
	public GameCharacterController gcc;

	public GameCharacter()
	{
		id = "none";
		charName = "None";
		emotionId = -1;
		emotions = new List<Emotion>();
	}
	public GameCharacter(string newId, string newCharName)
	{
		id = newId;
		charName = newCharName;
		emotionId = -1;
		emotions = new List<Emotion>();
	}

	public void AddEmotion(string newEmotion, string newBody, string newHands, string newBrows, string newEyes, string newMouth, string newAcc)
	{
		emotions.Add(new Emotion(newEmotion, newBody, newHands, newBrows, newEyes, newMouth, newAcc));
		// The first emotion added becomes the current one.
		if(emotions.Count == 1)
		{
			emotionId=0;
		}
	}

	public void SetEmotion(string emo)
	{
		// The first emotion with this name wins; with no match emotionId becomes -1, and every
		// part getter below then throws because it indexes the list with it.
		emotionId = emotions.FindIndex(x=>x.emotionName == emo);
	}

	public int GetCurrentEmotionId()
	{
		return emotionId;
	}

	public string GetCurrentEmotionName()
	{
		return emotions[emotionId].emotionName;
	}

	public string GetBodyName()
	{
		return emotions[emotionId].body;
	}

	public string GetHandsName()
	{
		return emotions[emotionId].hands;
	}

	public string GetBrowsName()
	{
		return emotions[emotionId].brows;
	}
	public string GetEyesName()
	{
		return emotions[emotionId].eyes;
	}
	public string GetMouthName()
	{
		return emotions[emotionId].mouth;
	}
	public string GetAccName()
	{
		return emotions[emotionId].acc;
	}

	class Emotion {
		public string emotionName;
		public string body;
		public string hands;
		public string brows;
		public string eyes;
		public string mouth;
		public string acc;

		public Emotion(string newEmotion, string newBody, string newHands, string newBrows, string newEyes, string newMouth, string newAcc){
			emotionName = newEmotion;
			body = newBody;
			hands = newHands;
			brows = newBrows;
			eyes = newEyes;
			mouth = newMouth;
			acc = newAcc;
		}
	}

}

public class GameCharacterController : MonoBehaviour{
	public SpriteRenderer hands;
	public SpriteRenderer mouth;
	public SpriteRenderer eyes;
	public SpriteRenderer brow;
	public SpriteRenderer acc;

	private SpriteRenderer body;
	private Vector3 onScreenPosition;

	private Material bodyMat;
	private Material handsMat;
	private Material mouthMat;
	private Material eyesMat;
	private Material browMat;
	private Material accMat;

	public GameCharacter gameCharacter;

	// Use this for initialization
	void Awake()
	{
		body = GetComponent<SpriteRenderer>();
	}

	public void SetCharacter(GameCharacter character)
	{
		gameCharacter = character;
	}

	public void RemoveCharacter()
	{
		if (gameObject != null)
			Destroy(gameObject);
	}

	public void SetEmo(string emo)
	{
		// The previous emotion's materials are destroyed before new ones are made, so each part
		// holds at most one live copy.
		DestroyMaterials();
		gameCharacter.SetEmotion(emo);

		// Sprites load from Resources at id/partName; the body always loads, while any other part
		// with an empty name has its sprite cleared.
		body.sprite = Resources.Load<Sprite>(gameCharacter.id + "/" +gameCharacter.GetBodyName());
		SetMask (ref body, ref bodyMat, gameCharacter.GetBodyName ());

		if(gameCharacter.GetHandsName().Length>0)
		{
			hands.sprite = Resources.Load<Sprite>(gameCharacter.id + "/" +gameCharacter.GetHandsName());
			SetMask (ref hands, ref handsMat, gameCharacter.GetHandsName ());
		}else{
			hands.sprite = null;
		}

		if(gameCharacter.GetMouthName().Length>0)
		{ 
			mouth.sprite = Resources.Load<Sprite>(gameCharacter.id + "/" +gameCharacter.GetMouthName());
			SetMask (ref mouth, ref mouthMat, gameCharacter.GetMouthName ());
		}else{
			mouth.sprite = null;
		}

		if(gameCharacter.GetEyesName().Length>0)
		{ 	
			eyes.sprite = Resources.Load<Sprite>(gameCharacter.id + "/" +gameCharacter.GetEyesName());
			SetMask (ref eyes, ref eyesMat, gameCharacter.GetEyesName ());
		}else{
			eyes.sprite = null;
		}

		if(gameCharacter.GetBrowsName().Length>0)
		{
			brow.sprite =  Resources.Load<Sprite>(gameCharacter.id + "/" +gameCharacter.GetBrowsName());
			SetMask (ref brow, ref browMat, gameCharacter.GetBrowsName ());
		}else{
			brow.sprite = null;
		}

		if(gameCharacter.GetAccName().Length>0)
		{
			acc.sprite =  Resources.Load<Sprite>(gameCharacter.id + "/" +gameCharacter.GetAccName());
			SetMask (ref acc, ref accMat, gameCharacter.GetAccName ());
		}else{
			acc.sprite = null;
		}

	}

	/// <summary>
	/// Left, Center and Right map to x -4.8, 0 and 4.8; any other value keeps the previous
	/// position.
	/// </summary>
	public void SetPos(CharacterPos pos, bool mirrored)
	{
		switch (pos)
		{
			case CharacterPos.Left:
				onScreenPosition = new Vector3(-4.8f,0,0);
				break;
			case CharacterPos.Center:
				onScreenPosition = Vector3.zero;
				break;
			case CharacterPos.Right:
				onScreenPosition = new Vector3(4.8f,0,0);
				break;
		}
		// The character drops 0.5 units while the upper widget panel is shown, so Left gives
		// (-4.8, -0.5, 0).
		if (GameManager.instance.upperWidgetPanel.gameObject.activeInHierarchy)
		{
			onScreenPosition.y -= 0.5f;
		}
		body.transform.position = onScreenPosition;
		// Mirroring sets the body's x scale to -1.
		if (mirrored)
			body.transform.localScale = new Vector3(-1, 1, 1);
		else
			body.transform.localScale = Vector3.one;
	}

	private void SetMask(ref SpriteRenderer sprRenderer, ref Material tempMaterial, string partName)
	{
		// Each part gets its own copy of the shared alpha mask material, with _AlphaTex taken from
		// the sprite named after the part plus _mask, so body1 uses body1_mask. The copy is stored
		// through the ref field so DestroyMaterials can release it later.
		tempMaterial = new Material(GameManager.instance.alphaMaskMat);
		tempMaterial.SetTexture("_AlphaTex", Resources.Load<Sprite>(gameCharacter.id + "/" + partName + "_mask").texture);
		sprRenderer.material = tempMaterial;
	}

	private void DestroyMaterials()
	{
		DestroyImmediate(bodyMat);
		DestroyImmediate(handsMat);
		DestroyImmediate(mouthMat);
		DestroyImmediate(eyesMat);
		DestroyImmediate(browMat);
		DestroyImmediate(accMat);
	}

	void OnDestroy()
	{
		// Materials made with new Material outlive their object, so they are destroyed here.
		DestroyMaterials();
	}

}

[System.Serializable]
public class SpawnedItem
{
	/// <summary>
	/// Holds the prefab name, which the forest restore parses by its leading word and digit.
	/// </summary>
	public string type;
	
	private float x;
	private float y;
	private float z;

	/// <summary>
	/// The position is kept as three private floats that V3 copies in and out, so changing a
	/// returned Vector3 leaves the item unchanged.
	/// </summary>
	private void Fill(Vector3 v3)
	{
		x = v3.x;
		y = v3.y;
		z = v3.z;
	}
	
	public Vector3 V3
	{
		get
		{
			return new Vector3(x,y,z);
		}
		set
		{
			Fill(value);
		}
	}
}

//Need for inventory slots (saving)
[System.Serializable]
public class InventoryItemData
{
	public int id;
	public string inside; //person in which the item is inside --> forest = <none>
	public string pseudolatin; //for recipes
	public string craftId;
	private float x;
	private float y;
	private float z;
	
	/// <summary>
	/// Stores the position as three floats, the same way SpawnedItem does.
	/// </summary>
	private void Fill(Vector3 v3)
	{
		x = v3.x;
		y = v3.y;
		z = v3.z;
	}
	
	public Vector3 V3
	{
		get
		{
			return new Vector3(x,y,z);
		}
		set
		{
			Fill(value);
		}
	}
}
