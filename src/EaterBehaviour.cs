/*
 * Moves a crawling creature around the outlines of box colliders, sliding along flat faces and
 * swinging around corners rounded to radius cornerSize, then crossing onto neighbouring colliders
 * it touches. Each Update first checks for crushing, eases speed, and then takes one of two paths.
 * On the normal path, MoveOnObject crawls currentObject using the side or corner cached in
 * posOnObject by PositionOnObject, and CheckChangeObject picks nextObject and a pivot point. On
 * the changing path, MoveToNextObject arcs around point, or MoveToNextObjectInSameDirection slides
 * straight, until nextObject becomes currentObject. Touching a Saphir trigger starts
 * EatingCoroutine, which halts movement until that object goes inactive.
 */
using UnityEngine;
using System.Collections;
using PositionType = Common.PositionType;


public class EaterBehaviour:MonoBehaviour
{
	/// <summary>
	/// Multiplying by this turns radians into degrees; dividing by it turns degrees from
	/// eulerAngles back into radians.
	/// </summary>
	private const float DIV_180_PI = 180f / Mathf.PI;
	/// <summary>
	/// 90 and 270 degrees in radians, compared against the radian angles computed in
	/// MoveToNextObject.
	/// </summary>
	private const float PI_1_2 = Mathf.PI / 2;
	private const float PI_3_2 = Mathf.PI * 3 / 2;
	/// <summary>
	/// When set, reaching a Wall or Ground reverses the crawl instead of moving onto it.
	/// </summary>
	[SerializeField]
	private bool _goBackOnWall;
	/// <summary>
	/// Sets the sign of intClockwise in Start; false also mirrors the sprite.
	/// </summary>
	[SerializeField]
	private bool clockwise=true;
	/// <summary>
	/// When false, Start sets speedmax to 0, so speed eases to and stays at zero.
	/// </summary>
	[SerializeField]
	private bool isActive=true;
	[SerializeField]
	private float speedmax=1;
	/// <summary>
	/// isActiveD and speedmaxD replace isActive and speedmax once, the first frame DiamondCollision
	/// reports a player collision.
	/// </summary>
	[SerializeField]
	private bool isActiveD=true;
	[SerializeField]
	private float speedmaxD=1;
	
	[SerializeField]
	private GameObject aspireFx;
	[SerializeField]
	private GameObject ieDestroyFx;
	/// <summary>
	/// Collider currently being crawled; PositionOnObject and MoveOnObject read its bounds.
	/// </summary>
	private GameObject currentObject;
	/// <summary>
	/// Target chosen by CheckChangeObject; it becomes currentObject when a transition ends.
	/// </summary>
	private GameObject nextObject;
	/// <summary>
	/// Object being eaten; movement stays halted while it is active.
	/// </summary>
	private GameObject saphirToEat;
	/// <summary>
	/// Radius of corner arcs, inset of corner pivots, margin for side classification, and radius of
	/// the neighbour search.
	/// </summary>
	private float cornerSize = 0.25f;
	private float speed;
	/// <summary>
	/// Angular speed in degrees per second matching the linear speed on an arc of radius
	/// cornerSize: speed 1 and cornerSize 0.25 give 4 rad/s, about 229 degrees per second.
	/// </summary>
	private float speedRotate;
	/// <summary>
	/// Pivot for RotateAround; CheckChangeObject sets it for transitions, MoveOnObject for corners,
	/// and MoveToNextObject shifts it with moving surfaces.
	/// </summary>
	private Vector3 point = Vector3.zero;
	/// <summary>
	/// +1 or -1 applied to every translation and rotation so one code path serves both directions.
	/// </summary>
	private int intClockwise;
	private Collider[] cols;
	private bool isChangingObject = false;
	/// <summary>
	/// True when the transition is a straight slide; false when it is an arc around point.
	/// </summary>
	private bool sameDirection = false;
	/// <summary>
	/// Must be refreshed whenever currentObject changes, because MoveOnObject and CheckChangeObject
	/// both branch on it.
	/// </summary>
	private PositionType posOnObject;
	private bool canMove=true;
	/// <summary>
	/// Halting movement also turns on the aspire particle emitter, and resuming turns it off.
	/// </summary>
	private bool CanMove{	
			get{return canMove;}
			set{canMove=value;aspireFx.GetComponent<ParticleEmitter>().emit=!value;}}
	[SerializeField]
	private float _timeBetweenEating=2;
	/// <summary>
	/// Guards CheckChangeParameters so the alternate speed is applied only once.
	/// </summary>
	private bool isParameterChanged;
	private float eatingTimer;
	/// <summary>
	/// After a turn-back, blocks CheckChangeObject for 0.1 s so the same wall is not picked again
	/// at once.
	/// </summary>
	private float turnBackTimer;
	private GameObject ieDestroyFxInst;
	void Start()
	{
		// Takes the first collider found at the start position as the surface; with none, indexing
		// [0] throws, so the eater must be placed touching a surface.
		currentObject=Physics.OverlapSphere(this.transform.position, cornerSize, 13)[0].gameObject;
		if(clockwise){
				intClockwise=1;
		}
		else{
			// Flips only a positive x scale, so a prefab already mirrored stays mirrored.
			if(this.transform.localScale.x>0){
			this.transform.localScale=new Vector3(-1.0f*this.transform.localScale.x,this.transform.localScale.y,this.transform.localScale.z);
			}
			intClockwise=-1;
		}
		if(!isActive)
			speedmax=0;
		
		// The destroy effect is created now, parented and disabled, so dying only has to enable
		// it.
		ieDestroyFxInst=(GameObject)Instantiate(ieDestroyFx,transform.position,Quaternion.identity);
		ieDestroyFxInst.transform.parent=transform;
		ieDestroyFxInst.SetActiveRecursively(false);
		
	}
	void Update()
	{
		CheckChangeParameters();
        // Recomputed every frame because speed changes each frame.
        speedRotate = intClockwise * (speed/cornerSize) * DIV_180_PI;
        // When crushed, the eater deactivates, fires one burst of destroy particles (continuous
        // emission off, single Emit), plays the crush sound and skips all movement.
        if(IsMortalCollision())
		{
			gameObject.active=false;
            ieDestroyFxInst.SetActiveRecursively(true);
            ParticleEmitter emitter=ieDestroyFxInst.GetComponent<ParticleEmitter>();
			emitter.emit=false;
			emitter.Emit();
            MenuBehaviour.Instance.GetSoundManager().PlayCrushedObject();
            return;
		}
		if(turnBackTimer>0){
			turnBackTimer-=Time.deltaTime;
		}
        
		// Eating ends once the eaten object is inactive; this also restarts the eating cooldown.
		if(!CanMove&&!saphirToEat.active)
		{
			CanMove=true;
			eatingTimer=_timeBetweenEating;
		}
		// Eases toward speedmax at rate 2 per second: from 0 toward 1 with a 0.02 s frame, speed
		// becomes 0.04.
		if(CanMove)
				speed = speed + 2 * (speedmax - speed) * Time.deltaTime;
			else{
				// While halted, speed shrinks by 10% each frame.
				speed = speed * 0.9f;
				if(!saphirToEat.active)
					CanMove=true;
				}

		if(isChangingObject){
            if(sameDirection)
                MoveToNextObjectInSameDirection();
            else
                MoveToNextObject();
        }
		else{		
			// Crawl first, then reclassify the position so CheckChangeObject looks for neighbours
			// from the updated side or corner.
			MoveOnObject(currentObject);
			posOnObject=PositionOnObject();	
            isChangingObject=turnBackTimer<=0 && CheckChangeObject();
            // A chosen Wall or Ground cancels the transition: direction and sprite flip, and the
            // timer suppresses new checks briefly.
            if(_goBackOnWall&&isChangingObject)
            {
                if (nextObject.tag == "Wall"||nextObject.tag=="Ground")
                {
                    isChangingObject = false;
                    // XOR with true toggles the bool; intClockwise and the sprite flip with it so
                    // all three stay in agreement.
                    clockwise ^= true;
                    intClockwise *= -1;
                    if (this.transform.localScale.x != 0)
                    {
                        this.transform.localScale = new Vector3(-1.0f * this.transform.localScale.x, this.transform.localScale.y, this.transform.localScale.z);
                    }
                    turnBackTimer = 0.1f;
                }
            }
		}
		if(eatingTimer>0)
			eatingTimer-=Time.deltaTime;
	}
	/// <summary>
	/// Swaps speedmax to the D values the first time the player has touched the diamond.
	/// </summary>
	void CheckChangeParameters(){
		if(!isParameterChanged&&DiamondCollision.Instance.GetIsCollidedPlayer()){
			if(isActiveD)
				speedmax=speedmaxD;
			else
				speedmax=0;
			isParameterChanged=true;
		}
	}
    /// <summary>
    /// Slides along the eater's local x without rotating until the eater reaches the next surface's
    /// face, then makes nextObject current. Ground ends the slide once the eater is no longer above
    /// its top; a Wall uses the sign of its x position to decide which face to cross.
    /// </summary>
    void MoveToNextObjectInSameDirection()
    {
        if (nextObject.tag == "Ground")
        {
            if (this.transform.position.y > nextObject.collider.bounds.max.y)
            {

                transform.Translate(intClockwise * speed * Time.deltaTime, 0, 0);
            }
            else
            {
                isChangingObject = false;
                sameDirection = false;
                currentObject = nextObject;                
            }
        }
        else
        {
            if (nextObject.tag == "Wall")
            {
                if (nextObject.transform.position.x < 0 && this.transform.position.x > nextObject.collider.bounds.max.x)
                {
                    transform.Translate(intClockwise * speed * Time.deltaTime, 0, 0);
                }
                else if (nextObject.transform.position.x > 0 && this.transform.position.x < nextObject.collider.bounds.min.x)
                {
                    transform.Translate(intClockwise * speed * Time.deltaTime, 0, 0);
                }
                else
                {
                    isChangingObject = false;
                    sameDirection = false;
                    currentObject = nextObject;
                }
            }
            else
            {
                // For other objects the slide continues while the eater lies outside both inner
                // spans of the next collider, each shrunk by cornerSize; once inside either, the
                // object is adopted and crawled on the same frame so no frame of movement is lost.
                if (!(this.transform.position.x < nextObject.collider.bounds.max.x - cornerSize && this.transform.position.x > nextObject.collider.bounds.min.x + cornerSize) &&
                  !(this.transform.position.y < nextObject.collider.bounds.max.y - cornerSize && this.transform.position.y > nextObject.collider.bounds.min.y + cornerSize))
                {
                    transform.Translate(intClockwise * speed * Time.deltaTime, 0, 0);
                }
                else
                {
                    isChangingObject = false;
                    sameDirection = false;
                    currentObject = nextObject;
                    posOnObject = PositionOnObject();
                    MoveOnObject(currentObject);
                }
            }
        }
        
    }
    /// <summary>
    /// Arcs around point from the current surface onto nextObject. Both objects need a parent
    /// transform; WallMovement may be missing, which matters only when the tag is Wall.
    /// </summary>
    void MoveToNextObject()
    {
        WallMovement nextWallMovement=nextObject.transform.parent.GetComponent<WallMovement>();
        WallMovement currentWallMovement=currentObject.transform.parent.GetComponent<WallMovement>();
		// Only the first matching branch applies: eater and pivot are shifted together by one
		// frame of the moving Ground or Wall motion, so the arc travels with the surface.
		if(nextObject.tag=="Ground"&&GroundMovement.Instance.GetGottaMove())
		{
			Vector3 vect = new Vector3(0,GroundMovement.Instance.GetSpeed()*Time.deltaTime,0);
            transform.position += vect;
            point += vect;
		}
		else if(currentObject.tag=="Ground"&&GroundMovement.Instance.GetGottaMove())
		{
			Vector3 vect = new Vector3(0,GroundMovement.Instance.GetSpeed()*Time.deltaTime,0);
            transform.position += vect;
            point += vect;
		}
		else if(nextObject.tag=="Wall"&&nextWallMovement.GetGottaMove())
		{
			// A wall left of the origin (x < 0) shifts things by +x, one right of it by -x.
			if(nextObject.transform.position.x<0){
				Vector3 vect = new Vector3(nextWallMovement.GetSpeed()*Time.deltaTime,0,0);
                transform.position += vect;
                point += vect;
			}
			else if(nextObject.transform.position.x>0)
			{		
				Vector3 vect= new Vector3(nextWallMovement.GetSpeed()*Time.deltaTime,0,0);
                transform.position -= vect;
                point -= vect;
			}
		}
        else if (currentObject.tag == "Wall" && currentWallMovement.GetGottaMove())
        {
            if (currentObject.transform.position.x < 0)
            {
                Vector3 vect = new Vector3(currentWallMovement.GetSpeed() * Time.deltaTime, 0, 0);
                transform.position += vect;
                point += vect;
            }
            else if (currentObject.transform.position.x > 0)
            {
                Vector3 vect = new Vector3(currentWallMovement.GetSpeed() * Time.deltaTime, 0, 0);
                transform.position -= vect;
                point -= vect;
            }
        }
		// The arc continues while the eater stays inside the current collider's bounds grown by
		// cornerSize; leaving them on either axis ends the transition.
		if(this.transform.position.x<currentObject.collider.bounds.max.x+cornerSize && this.transform.position.x>currentObject.collider.bounds.min.x-cornerSize)
		{
			if(this.transform.position.y<currentObject.collider.bounds.max.y+cornerSize && this.transform.position.y>currentObject.collider.bounds.min.y-cornerSize)
			{
                // rotation.z is the quaternion component, sin(angle/2) for a turn about z, so its
                // sign changes when the angle passes 0.
                float rotBefore = this.transform.rotation.z;
                float angleBefore = this.transform.rotation.eulerAngles.z / DIV_180_PI;
				// Uses negated speedRotate, turning the opposite way from the corner arcs in
				// MoveOnObject.
				transform.RotateAround(point,Vector3.back,-speedRotate*Time.deltaTime);
                float rotAfter = this.transform.rotation.z;
                float angleAfter = this.transform.rotation.eulerAngles.z / DIV_180_PI;
				switch(nextObject.tag)
				{
				case "Ground":
                        // On moving ground, crossing the upright angle snaps the rotation to
                        // exactly upright so the eater lands level.
                        if (GroundMovement.Instance.GetGottaMove() && ((rotBefore >= 0 && rotAfter < 0) || (rotBefore <= 0 && rotAfter > 0)))
                        {
                            this.transform.rotation = Quaternion.identity;
                        }
                        // Coming from a top corner, the eater is pushed down by one frame of
                        // ground motion while it is still above the ground's top.
                        if (posOnObject == PositionType.LeftTop || posOnObject == PositionType.RightTop)
                        {
                            if (this.transform.position.y > nextObject.collider.bounds.max.y)
                            {
                                this.transform.position -= new Vector3(0,GroundMovement.Instance.GetSpeed()*Time.deltaTime,0);
                            }
                        }
						break;
				case "Wall":
						// For a moving right-hand wall, crossing 90 degrees snaps to exactly 90;
						// the left-hand wall below uses 270 the same way.
						if(nextObject.transform.position.x>0)
						{
							if(nextObject.transform.parent.GetComponent<WallMovement>().GetGottaMove())
								if((angleBefore >= PI_1_2 && angleAfter < PI_1_2) || (angleBefore <= PI_1_2 && angleAfter > PI_1_2)){
									this.transform.rotation = Quaternion.Euler(0,0,PI_1_2 * DIV_180_PI);
								}
							if(posOnObject==PositionType.LeftTop || posOnObject==PositionType.LeftBottom){
								if(this.transform.position.x>nextObject.collider.bounds.min.x){
									this.transform.position+=new Vector3(nextObject.transform.parent.GetComponent<WallMovement>().GetSpeed()*Time.deltaTime,0,0);
								}
							}
							
						}
						else if(nextObject.transform.position.x<0)
						{
							if(nextObject.transform.parent.GetComponent<WallMovement>().GetGottaMove())
								if((angleBefore >= PI_3_2 && angleAfter < PI_3_2) || (angleBefore <= PI_3_2 && angleAfter > PI_3_2)){
                                this.transform.rotation = Quaternion.Euler(0,0,PI_3_2 * DIV_180_PI);
								}
							if(posOnObject==PositionType.RightTop || posOnObject==PositionType.RightBottom){
								if(this.transform.position.x>nextObject.collider.bounds.max.x){
									this.transform.position-=new Vector3(nextObject.transform.parent.GetComponent<WallMovement>().GetSpeed()*Time.deltaTime,0,0);
								}
							}
						}	
						break;
				}

			}
			else{
            	// Outside the grown vertical span: the transition is done and the new surface is
            	// classified for MoveOnObject.
            	isChangingObject=false;
				currentObject=nextObject;
				posOnObject=PositionOnObject();
			}
		}
		else{
			isChangingObject=false;
			currentObject=nextObject;
			posOnObject=PositionOnObject();

		}
    }
    
	
	/// <summary>
	/// Reports a crush: among overlapping colliders not tagged with the ignored tags, any pair that
	/// includes Ground and sits on opposite sides of the eater counts. Fewer than two overlaps
	/// always returns false.
	/// </summary>
	bool IsMortalCollision()
	{
		Collider[] cols=Physics.OverlapSphere(transform.position,0.3f, 13);
		if(cols.Length>1)
			for (int i = 0; i < cols.Length; i++) {	
				switch(cols[i].tag)
				{
					case "Piece":
					case "LastRope":
					case "Player":
					case "WaterfallColider":
					case "Eater":
					case "Wind":
					case "Ghost":
		    				// This break leaves only the switch, so the loop goes on to the next
		    				// collider.
		    				break;
					default:
						for (int j = 0; j < cols.Length; j++) 
						{	
							if(i==j)
								continue;
							switch(cols[j].tag)
							{
								case "Piece":
								case "LastRope":
								case "Player":
								case "WaterfallColider":
								case "Eater":
								case "Wind":
								case "Ghost":
			    						break;
								default:	
									if(cols[i].tag=="Ground" || cols[j].tag=="Ground")
									{
										// Example: the eater is on top of a block (TopLeft) and
										// below descending ground (BottomRight), which gives
										// opposing sides.
										PositionType posI=Common.PositionToObject(transform.position,cols[i].gameObject);
										PositionType posJ=Common.PositionToObject(transform.position,cols[j].gameObject);
										if(((posI==PositionType.TopLeft||posI==PositionType.TopRight) && (posJ==PositionType.BottomLeft || posJ==PositionType.BottomRight)) ||
											((posI==PositionType.BottomLeft||posI==PositionType.BottomRight) && (posJ==PositionType.TopLeft || posJ==PositionType.TopRight)) ||
											((posI==PositionType.LeftTop||posI==PositionType.LeftBottom) && (posJ==PositionType.RightTop || posJ==PositionType.RightBottom)) || 
											((posI==PositionType.RightTop||posI==PositionType.RightBottom) && (posJ==PositionType.LeftTop || posJ==PositionType.LeftBottom)))
										{
											// Two different closest points exclude the case where
											// both colliders report the same point.
											if(cols[i].ClosestPointOnBounds(transform.position)!=cols[j].ClosestPointOnBounds(transform.position))
												return true;
										
										}
											
								}
								break;
							}
						}
				break;
				}
			}
		return false;
	}
	
	/// <summary>
	/// Searches colliders within cornerSize, skipping the current one and Saphir triggers, for a
	/// neighbour that matches posOnObject and the direction. An early return true sets point and
	/// asks for an arc. A flush neighbour or a Wall or Ground only sets passed, so later candidates
	/// can overwrite nextObject; passed then asks for a straight slide.
	/// </summary>
	bool CheckChangeObject()
    {
		bool passed=false;		
		cols=Physics.OverlapSphere(transform.position,cornerSize,13);
		for (int i = 0; i < cols.Length; i++) {
			if(cols[i]!=currentObject.collider && cols[i].tag!="Saphir"){	
				switch(posOnObject)
				{
					case PositionType.Right:
						if(cols[i].tag=="Wall")
						{
							nextObject=cols[i].gameObject;
							passed=true;
						}
						else
							if(cols[i].collider.bounds.max.x>currentObject.collider.bounds.max.x)
							{
								nextObject=cols[i].gameObject;
								if(clockwise)
									point=new Vector3(currentObject.collider.bounds.max.x+cornerSize,nextObject.collider.bounds.max.y+cornerSize,0);
								else
									point=new Vector3(currentObject.collider.bounds.max.x+cornerSize,nextObject.collider.bounds.min.y-cornerSize,0);
								return true;
							}
							else
								if(cols[i].collider.bounds.max.x==currentObject.collider.bounds.max.x)
								{
									if((clockwise&&cols[i].collider.bounds.min.y<currentObject.collider.bounds.min.y)||(!clockwise&&cols[i].collider.bounds.max.y>currentObject.collider.bounds.max.y))
									{
										nextObject=cols[i].gameObject;
										passed=true;
									}
								}	
						break;
					case PositionType.Left:
						if(cols[i].tag=="Wall")
						{
							nextObject=cols[i].gameObject;
							passed=true;
						}
						else if(cols[i].collider.bounds.min.x<currentObject.collider.bounds.min.x)
						{
							nextObject=cols[i].gameObject;
							if(clockwise)
								point=new Vector3(currentObject.collider.bounds.min.x-cornerSize,nextObject.collider.bounds.min.y-cornerSize,0);
							else
								point=new Vector3(currentObject.collider.bounds.min.x-cornerSize,nextObject.collider.bounds.max.y+cornerSize,0);
							return true;
						}
						else if(cols[i].collider.bounds.min.x==currentObject.collider.bounds.min.x)
						{
							if((clockwise&&cols[i].collider.bounds.max.y>currentObject.collider.bounds.max.y)||(!clockwise&&cols[i].collider.bounds.min.y<currentObject.collider.bounds.min.y))
							{
								nextObject=cols[i].gameObject;
								passed=true;
							}
						}
						break;
					case PositionType.Top:
						if(cols[i].tag=="Ground")
						{
							nextObject=cols[i].gameObject;
							passed=true;
						}
						else
							if(cols[i].collider.bounds.max.y>currentObject.collider.bounds.max.y)
							{
								nextObject=cols[i].gameObject;
								if(clockwise)
									point=new Vector3(nextObject.collider.bounds.min.x-cornerSize,currentObject.collider.bounds.max.y+cornerSize,0);
								else
									point=new Vector3(nextObject.collider.bounds.max.x+cornerSize,currentObject.collider.bounds.max.y+cornerSize,0);
								return true;
							}
							else
								if(cols[i].collider.bounds.max.y==currentObject.collider.bounds.max.y)
								{
									if((clockwise&&cols[i].collider.bounds.max.x>currentObject.collider.bounds.max.x)||(!clockwise&&cols[i].collider.bounds.min.x<currentObject.collider.bounds.min.x))
									{
										nextObject=cols[i].gameObject;
										passed=true;
									}
								}	
						break;
					case PositionType.Bottom:
						// The bottom face has no tag shortcut, so every neighbour is judged by its
						// bounds.
						if(cols[i].collider.bounds.min.y<currentObject.collider.bounds.min.y)
						{
							nextObject=cols[i].gameObject;
							if(clockwise)
								point=new Vector3(nextObject.collider.bounds.max.x+cornerSize,currentObject.collider.bounds.min.y-cornerSize,0);
							else
								point=new Vector3(nextObject.collider.bounds.min.x-cornerSize,currentObject.collider.bounds.min.y-cornerSize,0);
							return true;
						
						}
						else
							if(cols[i].collider.bounds.min.y==currentObject.collider.bounds.min.y)
						{
							if((clockwise&&cols[i].collider.bounds.min.x<currentObject.collider.bounds.min.x)||(!clockwise&&cols[i].collider.bounds.max.x>currentObject.collider.bounds.max.x))
							{
								nextObject=cols[i].gameObject;
								passed=true;
							}
						}
						break;
						
					case PositionType.LeftTop:
						// At a top corner, a Ground or Wall moving at least as fast as the eater
						// is taken at once, pivoting on the eater itself, which turns it in place.
						if(cols[i].tag=="Ground" && speed<=GroundMovement.Instance.GetSpeed())
						{
							nextObject=cols[i].gameObject;
							point=this.transform.position;
							return true;
						}
						if(cols[i].tag=="Wall" && speed<=cols[i].transform.parent.GetComponent<WallMovement>().GetSpeed())
						{
							nextObject=cols[i].gameObject;
							point=this.transform.position;
							return true;
						}
						if(!clockwise){
							if(cols[i].collider.bounds.max.y>currentObject.collider.bounds.max.y)
							{
								nextObject=cols[i].gameObject;
								point=new Vector3(nextObject.collider.bounds.max.x+cornerSize,currentObject.collider.bounds.max.y+cornerSize,0);
								return true;
							}
							else
								if(cols[i].collider.bounds.max.y==currentObject.collider.bounds.max.y)
								{						
									if(cols[i].collider.bounds.min.x<currentObject.collider.bounds.min.x)
									{
										nextObject=cols[i].gameObject;
										passed=true;
									}
								}	
						}
						else if(clockwise){
							if(cols[i].collider.bounds.min.x<currentObject.collider.bounds.min.x)
							{
								nextObject=cols[i].gameObject;
								point=new Vector3(currentObject.collider.bounds.min.x-cornerSize,nextObject.collider.bounds.min.y-cornerSize,0);
								return true;
							}
							else
								if(cols[i].collider.bounds.min.x==currentObject.collider.bounds.min.x)
								{
									if(cols[i].collider.bounds.max.y>currentObject.collider.bounds.max.y)
									{
										nextObject=cols[i].gameObject;
										passed=true;
									}
								}
						}
						break;
					case PositionType.LeftBottom:
						if(cols[i].tag=="Wall" && speed<=cols[i].transform.parent.GetComponent<WallMovement>().GetSpeed())
						{
							nextObject=cols[i].gameObject;
							point=this.transform.position;
							return true;
						}
						if(clockwise){
							if(cols[i].collider.bounds.min.y<currentObject.collider.bounds.min.y)
							{
								nextObject=cols[i].gameObject;
								point=new Vector3(nextObject.collider.bounds.max.x+cornerSize,currentObject.collider.bounds.min.y-cornerSize,0);
								return true;
							}
							else
								if(cols[i].collider.bounds.min.y==currentObject.collider.bounds.min.y)
								{						
									if(cols[i].collider.bounds.min.x<currentObject.collider.bounds.min.x)
									{
										nextObject=cols[i].gameObject;
										passed=true;
									}
								}	
						}
						else if(!clockwise){
							if(cols[i].collider.bounds.min.x<currentObject.collider.bounds.min.x)
							{
								nextObject=cols[i].gameObject;
								point=new Vector3(currentObject.collider.bounds.min.x-cornerSize,nextObject.collider.bounds.max.y+cornerSize,0);
								return true;
							}
							else
								if(cols[i].collider.bounds.min.x==currentObject.collider.bounds.min.x)
								{
									if(cols[i].collider.bounds.min.y<currentObject.collider.bounds.min.y)
									{
										nextObject=cols[i].gameObject;
										passed=true;
									}
								}
						}
						break;
					case PositionType.RightTop:
						if(cols[i].tag=="Ground" && speed<=GroundMovement.Instance.GetSpeed())
						{
							nextObject=cols[i].gameObject;
							point=this.transform.position;
							return true;
						}
						if(cols[i].tag=="Wall" && speed<=cols[i].transform.parent.GetComponent<WallMovement>().GetSpeed())
						{
							nextObject=cols[i].gameObject;
							point=this.transform.position;
							return true;
						}
						if(clockwise){
							if(cols[i].collider.bounds.max.y>currentObject.collider.bounds.max.y)
							{
								nextObject=cols[i].gameObject;
								point=new Vector3(nextObject.collider.bounds.min.x-cornerSize,currentObject.collider.bounds.max.y+cornerSize,0);
								return true;
							}
							else
								if(cols[i].collider.bounds.max.y==currentObject.collider.bounds.max.y)
								{						
									if(cols[i].collider.bounds.max.x>currentObject.collider.bounds.max.x)
									{
										nextObject=cols[i].gameObject;
										passed=true;
									}
								}	
						}
						else if(!clockwise){
							if(cols[i].collider.bounds.max.x>currentObject.collider.bounds.max.x)
							{
								nextObject=cols[i].gameObject;
								point=new Vector3(currentObject.collider.bounds.max.x+cornerSize,nextObject.collider.bounds.min.y-cornerSize,0);
								return true;
							}
							else
								if(cols[i].collider.bounds.max.x==currentObject.collider.bounds.max.x)
								{
									if(cols[i].collider.bounds.max.y>currentObject.collider.bounds.max.y)
									{
										nextObject=cols[i].gameObject;
										passed=true;
									}
								}
						}
						break;
					case PositionType.RightBottom:
						if(cols[i].tag=="Wall" && speed<=cols[i].transform.parent.GetComponent<WallMovement>().GetSpeed())
						{
							nextObject=cols[i].gameObject;
							point=this.transform.position;
							return true;
						}
						if(!clockwise){
							if(cols[i].collider.bounds.min.y<currentObject.collider.bounds.min.y)
							{
								nextObject=cols[i].gameObject;
								point=new Vector3(nextObject.collider.bounds.min.x-cornerSize,currentObject.collider.bounds.min.y-cornerSize,0);
								return true;
							}
							else
								if(cols[i].collider.bounds.min.y==currentObject.collider.bounds.min.y)
								{						
									if(cols[i].collider.bounds.max.x>currentObject.collider.bounds.max.x)
									{
										nextObject=cols[i].gameObject;
										passed=true;
									}
								}	
						}
						else if(clockwise){
							if(cols[i].collider.bounds.max.x>currentObject.collider.bounds.max.x)
							{
								nextObject=cols[i].gameObject;
								point=new Vector3(currentObject.collider.bounds.max.x+cornerSize,nextObject.collider.bounds.max.y+cornerSize,0);
								return true;
							}
							else
								if(cols[i].collider.bounds.max.x==currentObject.collider.bounds.max.x)
								{
									if(cols[i].collider.bounds.min.y<currentObject.collider.bounds.min.y)
									{
										nextObject=cols[i].gameObject;
										passed=true;
									}
								}
						}
						break;
						
				}
			}

		}
        // Early returns skip this line, leaving sameDirection as set by the last failed check or
        // completed transition.
        sameDirection = passed;
		return passed;
	}
	
	/// <summary>
	/// On a face, the eater is snapped to that face's angle and coordinate, then moved along its
	/// local x by intClockwise * speed * deltaTime. At a corner it swings around a pivot set
	/// cornerSize inside that corner.
	/// </summary>
	void MoveOnObject(GameObject obj)
    {
        switch(posOnObject)
		{
			case PositionType.Right:
                if(this.transform.rotation.z != 270)
                {
                    // Faces map to fixed angles: Top 0, Left 90, Bottom 180, Right 270 degrees.
                    this.transform.rotation = Quaternion.Euler(0, 0, 270);
                }
                if(transform.position.x != currentObject.collider.bounds.max.x)
                {
                    this.transform.position = new Vector3(currentObject.collider.bounds.max.x,transform.position.y,transform.position.z);
                }
                transform.Translate(intClockwise * speed * Time.deltaTime, 0, 0);
				break;
			case PositionType.Left:
                if(this.transform.rotation.z != 90)
                {
                    this.transform.rotation =Quaternion.Euler(0,0,90);
                }
                if(transform.position.x != currentObject.collider.bounds.min.x)
                {
                    this.transform.position = new Vector3(currentObject.collider.bounds.min.x, transform.position.y, transform.position.z);
                }
                transform.Translate(intClockwise * speed * Time.deltaTime, 0, 0);
				
				break;
			case PositionType.Top:
                if(this.transform.rotation.z != 0)
                {
                    this.transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                if(transform.position.y != currentObject.collider.bounds.max.y)
                {
                    this.transform.position = new Vector3(transform.position.x, currentObject.collider.bounds.max.y, transform.position.z);
                }
                transform.Translate(intClockwise * speed * Time.deltaTime, 0, 0);
				
				break;
			case PositionType.Bottom:
                if(this.transform.rotation.z != 180)
                {
                    this.transform.rotation = Quaternion.Euler(0, 0, 180);
                }
                if(transform.position.y != currentObject.collider.bounds.min.y)
                {
                    this.transform.position = new Vector3(transform.position.x, currentObject.collider.bounds.min.y, transform.position.z);
                }
                transform.Translate(intClockwise * speed * Time.deltaTime, 0, 0);
				
				break;
			case PositionType.RightBottom:
                point=new Vector3(currentObject.collider.bounds.max.x-cornerSize,currentObject.collider.bounds.min.y+cornerSize,0);
                transform.RotateAround(point,Vector3.back,speedRotate*Time.deltaTime);
				break;
			case PositionType.LeftBottom:
                point=new Vector3(currentObject.collider.bounds.min.x+cornerSize,currentObject.collider.bounds.min.y+cornerSize,0);
                transform.RotateAround(point,Vector3.back,speedRotate*Time.deltaTime);
				break;
			case PositionType.LeftTop:
                point=new Vector3(currentObject.collider.bounds.min.x+cornerSize,currentObject.collider.bounds.max.y-cornerSize,0);
                transform.RotateAround(point,Vector3.back,speedRotate*Time.deltaTime);
				break;
			case PositionType.RightTop:
                point=new Vector3(currentObject.collider.bounds.max.x-cornerSize,currentObject.collider.bounds.max.y-cornerSize,0);
                transform.RotateAround(point,Vector3.back,speedRotate*Time.deltaTime);
				break;
				
		}		
		
	}
    /// <summary>
    /// Classifies where the eater is on currentObject; corner bands win over sides. Example: bounds
    /// x 0..2, y 0..1, cornerSize 0.25, eater at (1.9, 0.9) gives x &gt; 1.75 and y &gt; 0.75, so
    /// RightTop.
    /// </summary>
    PositionType PositionOnObject()
    {
		if(this.transform.position.x>currentObject.collider.bounds.max.x-cornerSize)
		{
            if (this.transform.position.y > currentObject.collider.bounds.max.y - cornerSize)
            {
                return PositionType.RightTop;
            }
            else if (this.transform.position.y < currentObject.collider.bounds.min.y + cornerSize)
            {
                return PositionType.RightBottom;
            }
            else
                return PositionType.Right;
		}
		else if(this.transform.position.x<currentObject.collider.bounds.min.x+cornerSize)
		{

            if (this.transform.position.y > currentObject.collider.bounds.max.y - cornerSize)
            {
                return PositionType.LeftTop;
            }
            else if (this.transform.position.y < currentObject.collider.bounds.min.y + cornerSize)
            {
                return PositionType.LeftBottom;
            }
            else
                return PositionType.Left;
		}
		else{

            // Between the side bands, top or bottom is decided by the object's transform y, not
            // its bounds centre.
            if (this.transform.position.y > currentObject.transform.position.y)
            {
                return PositionType.Top;
            }
            else
                return PositionType.Bottom;
		}
		
	}
	void OnTriggerEnter(Collider col)
	{
		// Eating starts only while moving and after the cooldown has run out.
		if(CanMove)
		{
			if(col.tag=="Saphir" && eatingTimer<=0)
			{
				StartCoroutine(EatingCoroutine(col));
			}
		}
	}
	/// <summary>
	/// Waits out any remaining cooldown, then halts movement, moves the object to layer 9, records
	/// it, and tells the animation manager and the object's SaphirCollision. Update resumes
	/// movement once the object goes inactive.
	/// </summary>
	IEnumerator EatingCoroutine(Collider col){
		while(eatingTimer>0)
			yield return null;
		CanMove=false;
		col.gameObject.layer=9;
		saphirToEat=col.gameObject;
		GetComponent<EaterAnimManager>().SetIsCollidingSaphir(true);
		col.GetComponent<SaphirCollision>().IsEaten(this.gameObject);
	}
	/// <summary>
	/// Returns the eased current speed, not speedmax.
	/// </summary>
	public float GetSpeed()
	{
		return speed;
	}
}
