/*
 * Builds and draws the rope as a chain of jointed pieces in the static pieces list, from the
 * kinematic anchor Piece1 at index 0 to the piece held at the player at the end. Each frame it
 * compares the length from the newest pivot to the player with the number of pieces past that
 * pivot, adding a piece at the player end when they are too far apart and removing one when too
 * close, then redraws the line. It also plays rope sounds and shows particles when the rope is
 * cut.
 */
using UnityEngine;
using System.Collections;
using System; 

public class RopeManager : MonoBehaviour
{
    // ui
    [SerializeField]
    private GameObject ropePiece;
    [SerializeField]
    private AudioSource ropeSound;
    [SerializeField]
    private AudioClip[] ropeClips;
    [SerializeField]
    private AudioClip ropeCutClip;
	[SerializeField]
	private GameObject ropeDestroyFx;
    private float averageDistance;
    private float piecesDistance = 0.4f;
    private LineRenderer ropeLine = new LineRenderer();
    public bool createRope = true;
    /// <summary>
    /// Piece currently held at the player end of the rope.
    /// </summary>
    private GameObject piece;

    private bool isSettingRope = false;
    public static ArrayList pieces = null;
    // singleton
    private static RopeManager instance;
    public static RopeManager Instance { get{return instance;}}
    
    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        if (PreviewLabs.PlayerPrefs.GetInt("soundsState") == 0)
        	audio.mute = true;
        else
        	audio.mute = false;
        pieces = new ArrayList();
        ropeLine = GetComponent<LineRenderer>();
        // The anchor is created kinematic with its PieceBehaviour disabled and becomes the first
        // pivot; BuildRope then adds the first piece at the player.
        piece = (GameObject)Instantiate(ropePiece,
                                 new Vector3(0, 20.5f, 0),
                                 PlayerPosition.Instance.transform.rotation);
        piece.rigidbody.isKinematic = true;
        piece.name = "Piece1";
		piece.GetComponent<PieceBehaviour>().enabled = false;
        PivotsManager.pivots.Add(piece);
        piece.transform.parent = RopeManager.Instance.transform;
        pieces.Add(piece);
        BuildRope();
        PlayerPosition.Instance.GetComponent<CharacterJoint>().connectedBody = piece.rigidbody;
        ropeLine.SetVertexCount(2);
    }
    void Update()
    {
		// Plays a sound only on the frame when setting the rope begins.
		if(!isSettingRope && Common.IsSettingRope())
		{
			PlayRopeSound();
		}
		isSettingRope = Common.IsSettingRope();
        float dist = (PlayerPosition.Instance.transform.position - ((GameObject)PivotsManager.pivots[PivotsManager.pivots.Count-1]).transform.position).magnitude;
        // Pieces past the newest pivot; when this is zero and dist is positive, the float division
        // gives infinity, which counts as too spread out.
        int nbPieces = pieces.Count - 1 - pieces.IndexOf(PivotsManager.pivots[PivotsManager.pivots.Count-1]);
        if(PivotsManager.pivots.Count>0) {
            averageDistance = dist/nbPieces;
        }
		
	
        if(createRope)
        {
            // Each check acts only if the change would not overshoot the other side, which keeps
            // the count from flipping every frame. For example, dist 2.0 over 4 pieces averages
            // 0.5, and 2.0 / 5 = 0.4 is not below 0.4, so a piece is added; dist 1.0 over 3
            // averages 0.33, but 1.0 / 2 = 0.5 exceeds 0.4, so nothing is removed.
            if (averageDistance > piecesDistance) {
				if(!(dist/(nbPieces+1)<piecesDistance)) // doigt mouillé
				{
                	BuildRope();
				}
            }
            else if (averageDistance < piecesDistance) {
				if(!(dist/(nbPieces-1)>piecesDistance)) // doigt mouillé
				{
					// Keeps at least the anchor and the player end piece.
					if(pieces.Count>2)
					{
                	DestroyLastPiece();
					}
				}
            }
        }

        DrawRope();
    }


    public void CalculateRopeLength()
    {
        // Sums the segments between consecutive pivots plus the last pivot to the player, and
        // scales the texture to three repeats per unit of length.
        float ropeLength = 0;
        if (PivotsManager.pivots.Count > 1)
        {
            for (int i = 0; i < PivotsManager.pivots.Count - 1; i++)
            {
                ropeLength += (((GameObject)PivotsManager.pivots[i]).transform.position - ((GameObject)PivotsManager.pivots[i + 1]).transform.position).magnitude;
            }
        }
        ropeLength += (((GameObject)PivotsManager.pivots[PivotsManager.pivots.Count - 1]).transform.position - PlayerPosition.Instance.transform.position).magnitude;

        gameObject.renderer.material.mainTextureScale = new Vector2(ropeLength * 3, 1);
    }
	
	void DrawRope()
	{
		int j = pieces.Count;
		ropeLine.SetVertexCount(j);
		
		Vector3 lastPos = Vector3.zero;
		j=0;
		// Walks from the player end back to the anchor, skipping a piece within 0.2 units (squared
		// 0.04) of the piece visited just before it, but always keeping the anchor; the first
		// vertex is then replaced by the player's position and the count trimmed to the vertices
		// written.
		for (int i=pieces.Count-1; i>=0; i--)
		{
			Vector3 pos = ((GameObject)pieces[i]).transform.position;
			if (i==0 || (pos - lastPos).sqrMagnitude > 0.04f)
			{
				ropeLine.SetPosition(j, new Vector3(pos.x, pos.y, 0.01f));
				j++;
			}
			
			lastPos = pos;
		}
		ropeLine.SetPosition(0, new Vector3(PlayerPosition.Instance.transform.position.x, PlayerPosition.Instance.transform.position.y, 0.01f));
		ropeLine.SetVertexCount(j);
	}
	
	void DrawRope_TtoB()
	{
		CalculateRopeLength();
		
		int j = pieces.Count;
		ropeLine.SetVertexCount(j);
		
		Vector3 lastPos = Vector3.zero;
		j=0;
		for (int i=0; i<pieces.Count-1; i++)
		{
			if (i==0 || (((GameObject)pieces[i]).transform.position - lastPos).sqrMagnitude > 0.0025f)
			{
				ropeLine.SetPosition(j, new Vector3(((GameObject)pieces[i]).transform.position.x, ((GameObject)pieces[i]).transform.position.y, 0.01f));
				j++;
			}
			lastPos = ((GameObject)pieces[i]).transform.position;
		}
		ropeLine.SetPosition(j, new Vector3(PlayerPosition.Instance.transform.position.x, PlayerPosition.Instance.transform.position.y, 0.01f));
		ropeLine.SetVertexCount(j+1);
	}
	
	void DrawRope_BtoT()
	{
		CalculateRopeLength();
		
		int j = pieces.Count;
		ropeLine.SetVertexCount(j);
		
		Vector3 lastPos = Vector3.zero;
		j=j+1;
		for (int i=0; i<pieces.Count-1; i++)
		{
			if (i==0 || ((GameObject)pieces[i]).transform.position!=lastPos)
			{
				ropeLine.SetPosition(j-2, ((GameObject)pieces[i]).transform.position);
			}
			else
			{
				ropeLine.SetPosition(j-2, 0.5f * (((GameObject)pieces[i]).transform.position + ((GameObject)pieces[i+1]).transform.position));
			}
			lastPos = ((GameObject)pieces[i]).transform.position;
			j--;
		}
		ropeLine.SetPosition(0, PlayerPosition.Instance.transform.position);
		
	}
    public void PlayRopeSound()
    {
        // Picks a random clip and plays it once, only when nothing is already playing and the game
        // is neither won nor lost.
        if(!ropeSound.isPlaying && !WinningGame.Instance.GetHasWon () && !WinningGame.Instance.GetHasLost())
        {
            int i = UnityEngine.Random.Range(0, ropeClips.Length);
            ropeSound.clip = ropeClips[i];
            ropeSound.Play();
            ropeSound.loop = false;
        }
    }
    public void PlayRopeCutSound()
    {
        ropeSound.clip = ropeCutClip;
        ropeSound.Play();
        ropeSound.loop = false;
    }

    private void BuildRope()
    {
        // The old end piece is handed back to the rope and made dynamic, unless it is the anchor.
        piece.transform.parent = RopeManager.Instance.transform;
		piece.GetComponent<PieceBehaviour>().enabled = true;
		if(piece.name!="Piece1")
		{
			piece.rigidbody.isKinematic = false;
		}
        // The new piece is jointed to the old end, moved to the player, named by its one-based
        // position and parented to the player as a kinematic body, and the player's joint now
        // holds it.
        piece = (GameObject)Instantiate(ropePiece,
                                 ((GameObject)pieces[pieces.Count - 1]).transform.position,
                                 ((GameObject)pieces[pieces.Count - 1]).transform.rotation);
        piece.GetComponent<CharacterJoint>().connectedBody = ((GameObject)pieces[pieces.Count - 1]).rigidbody;
        piece.transform.position = PlayerPosition.Instance.transform.position;
        piece.name = "Piece"+(pieces.Count+1);
        pieces.Add(piece);
        PlayerPosition.Instance.GetComponent<CharacterJoint>().connectedBody = piece.rigidbody;
        piece.transform.parent = PlayerPosition.Instance.transform;
        piece.rigidbody.isKinematic = true;
        // Pieces more than four from the player end are retagged Piece on layer 8;
        // DestroyLastPiece sets the piece that falls back into the last four to LastRope on layer
        // 10.
        if (pieces.Count > 4)
        {
            ((GameObject)pieces[pieces.Count - 5]).tag = "Piece";
			((GameObject)pieces[pieces.Count - 5]).layer = 8;
        }
    }

    private void DestroyLastPiece()
    {
        pieces.Remove(piece);
		// The collider is taken out of every switch's collision list before the piece is
		// destroyed.
		GameObject[] objs = GameObject.FindGameObjectsWithTag("Switch");
		foreach(GameObject go in objs) {
			SwitchCollision sc = go.GetComponent<SwitchCollision>();
			sc.getObjectCollisions().Remove(piece.collider);
		}
        GameObject.Destroy(piece);
        // The previous piece becomes the end piece: it is snapped to the player, made kinematic
        // and taken off the pivot list if it was a pivot.
        piece = (GameObject)pieces[pieces.Count - 1];
        piece.transform.position = PlayerPosition.Instance.transform.position;
        piece.transform.parent = PlayerPosition.Instance.transform;
        if (piece.rigidbody.isKinematic)
        {
            if (PivotsManager.pivots.IndexOf(piece) != -1) { PivotsManager.pivots.Remove(piece); }
        }
        else { piece.rigidbody.isKinematic = true; }
        if (PivotsManager.pivots.IndexOf(piece) != -1) { PivotsManager.pivots.Remove(piece); }
        PlayerPosition.Instance.GetComponent<CharacterJoint>().connectedBody = piece.rigidbody;
        if (pieces.Count > 3)
        {
            ((GameObject)pieces[pieces.Count - 4]).tag = "LastRope";
			((GameObject)pieces[pieces.Count - 4]).layer = 10;
        }
    }
	
	public void DestroyRope()
	{
		RopeManager.Instance.PlayRopeCutSound();
		// Every second piece from index 2 gets a one-shot particle burst that removes itself when
		// done.
		for (int i=2, len = pieces.Count; i < len ; i+=2)
		{
			GameObject obj = (GameObject)Instantiate(ropeDestroyFx, ((GameObject)pieces[i]).transform.position, Quaternion.identity);
			obj.GetComponent<ParticleEmitter>().emit = false;
		    obj.GetComponent<ParticleEmitter>().Emit();
		    obj.GetComponent<ParticleAnimator>().autodestruct = true;
		}
		ropeLine.enabled = false;
	}
}
