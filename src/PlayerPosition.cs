/*
 * Moves the player each physics step along a rope hung from the last entry of
 * PivotsManager.pivots. SwitchMove ramps the climb or fall speed, MoveDown scales the offset from
 * the last pivot, and SwingAroundPivot steps that point around the pivot toward gravityAngle. The
 * colliders overlapping the result then decide whether it is applied as is, slid along a face or
 * corner, or pushed off a rope segment. Every stage reads and overwrites the shared newPos field
 * in that order before Move commits it, and currentAngle is recomputed only after Move, so all
 * stages see the previous step's angle. A separate overlap test kills the player when a moving
 * door or wall and another collider lie on opposite sides of it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerPosition : MonoBehaviour {

	/// <summary>
	/// Result of CollisionTypeOf for the colliders overlapping the candidate position; each value
	/// selects one branch of the switch in Move.
	/// </summary>
	private enum CollisionType {
		// Pas de collision
		None,
		// Collision avec un objet et un piquet
		PieceAndObject,
		// Collision avec le piquet seul
		OnlyPiece,
		// Collision avec le coin d'un objet
		OnlyCorner,
		// Collision avec à la fois le plafond et le mur
		CeilingWall,
		// Collision avec les côtés des objets
		SideObjectWall,
	}
	private enum SideType {
		Vertical,
		Horizontal,
	}

	//constantes
	private const float PI_2 = Mathf.PI * 2;
	/// <summary>
	/// Fractions of π in radians used as angle thresholds; PI_10_22 is just under a right angle,
	/// about 81.8°.
	/// </summary>
	private const float PI_1_2 = Mathf.PI / 2;
	private const float PI_3_2 = Mathf.PI * 3 / 2;
	private const float PI_1_4 = Mathf.PI / 4;
	private const float PI_3_4 = Mathf.PI * 3 / 4;
	private const float PI_5_4 = Mathf.PI * 5 / 4;
	private const float PI_7_4 = Mathf.PI * 7 / 4;
	private const float PI_1_8 = Mathf.PI / 8;
	private const float PI_1_16 = Mathf.PI / 16;
	private const float PI_10_22 = Mathf.PI * 10 / 22;

	//variables
	public float speed = 0f;
	/// <summary>
	/// Top climb or fall speed; SwitchMove ramps speed toward it by speedDown * deltaSpeed per
	/// second, three times faster while waterfall colliders are present.
	/// </summary>
	[SerializeField] private float speedDown = 5f;
	[SerializeField] private float speedDownAcc = 8f;
	/// <summary>
	/// Upper cap on speedRotation while the swing accelerates.
	/// </summary>
	[SerializeField] private float maxSpeedRotation = 5f;
	/// <summary>
	/// Swing rate: each SwingAroundPivot step intersects the rope circle with a circle of radius
	/// speedRotation * fixedDeltaTime around newPos.
	/// </summary>
	private float speedRotation = 0f;
	/// <summary>
	/// Rate saved when the swing starts braking; it lowers the braking factor and is floored at 1
	/// there.
	/// </summary>
	private float speedRotationBeforeDecreasing = 0f;
	private float increasingSpeedRate = 0f;
	private float decreasingSpeedRate = 0f;
	/// <summary>
	/// Last braking rate, averaged with each new one; exposed by GetLastSpeedRotation.
	/// </summary>
	private float lastSpeedRotation = 0f;
	/// <summary>
	/// Time.time of the last crossing or swing restart; both speed factors depend on the time
	/// elapsed since it.
	/// </summary>
	private float resettingTime = 0f;
	private float accAngle = 0;

	/// <summary>
	/// Fraction of speed used when sliding on objects and doors; walls, ceilings and ground slide
	/// at full speed.
	/// </summary>
	[SerializeField] private float speedRateOnObject = 1/2f;
	/// <summary>
	/// Set in degrees in the Inspector and converted to radians once in Start.
	/// </summary>
	[SerializeField] private float angleLimitToSlide = 10f;
	/// <summary>
	/// Multiplier on the per-step change of speed in SwitchMove.
	/// </summary>
	[SerializeField] private float deltaSpeed = 1f;

	/// <summary>
	/// Widest gap between currentAngle and gravityAngle since the last swing restart;
	/// SwingAroundPivot only lets it grow, except when it remeasures it on a restart.
	/// </summary>
	private float playerGravityAngle = 0.01f;

	private bool canSwing = true;
	/// <summary>
	/// True while the rope lengthens, false while it shortens; SwitchMove flips it whenever speed
	/// drops under 0.2.
	/// </summary>
	private bool isFalling = true;
	/// <summary>
	/// Stays false until the rope-setting input is first seen in Move; MoveDown runs only
	/// afterward.
	/// </summary>
	private bool canMoveDown = false;
	private bool canSlide = true;
	private bool gottaStopToSwing = false;
	private bool gottaMoveToDiamond = false;
	private bool isDecreasingSpeed = false;

	/// <summary>
	/// Sense of travel kept while sliding round a corner: 0 means choose one at the next corner
	/// contact, ±1 is passed to Common.CirclesIntersection. Move clears it when a step ends with no
	/// wall or object contact.
	/// </summary>
	private int directionOnCorner = 0;
	/// <summary>
	/// +1 or -1 from CalculateDirectionToReachPosition; a change of sign means the player crossed
	/// the rest point under gravity.
	/// </summary>
	private int directionToReachPosition = 0;
	private float currentAngle = 0f;
	/// <summary>
	/// Distance to the last pivot, refreshed at the start of each FixedUpdate and changed by
	/// MoveDown before SwingAroundPivot uses it as the swing radius.
	/// </summary>
	private float distance;
	/// <summary>
	/// Factor MoveDown applied to the pivot offset this step; 1 when the rope length did not
	/// change.
	/// </summary>
	private float distanceRate = 0f;
	private float gravityAngle = 0f;
	/// <summary>
	/// Holds the squared distance to the last pivot, since RopeLenght uses sqrMagnitude.
	/// </summary>
	private float ropeLenghtFromPivot = 2f;

	/// <summary>
	/// Candidate position for this step, passed from MoveDown to SwingAroundPivot to the collision
	/// handlers; only its x and y are committed.
	/// </summary>
	private Vector3 newPos;
	private Collider[] cols;

	/// <summary>
	/// Set by the handlers during Move: isWallOrObjectCollision keeps directionOnCorner alive, and
	/// isStoppedCollision means a handler already wrote transform.position, so Move must not apply
	/// newPos.
	/// </summary>
	private bool isWallOrObjectCollision = false;
	private bool isStoppedCollision = false;
	private bool isSettingRope = false;
	private bool gottaSlowDown = false;
	/// <summary>
	/// Waterfall colliders the player is in. GetWaterFallColliders hands out this same list, so
	/// callers change it in place; any entry forces falling at triple acceleration.
	/// </summary>
	private ArrayList waterFallColliders = new ArrayList();

	private WindBehaviour windWB;

	private SphereCollider sphereCollider;

	private static PlayerPosition instance = null;

	public static PlayerPosition Instance {
		get {
			return instance;
		}
	}

	/// <summary>
	/// Registers the singleton; if several instances exist, the last Awake wins.
	/// </summary>
	private void Awake() {
		instance = this;
		sphereCollider = GetComponent<SphereCollider>();
	}

	/// <summary>
	/// Polls once per frame until an object named GlobalController exists, then seeds speeds and
	/// position. FixedUpdate already runs while it waits, with speed still at its field value.
	/// </summary>
	private IEnumerator Start() {
		while(GameObject.Find("GlobalController") == null) {
			yield return null;
		}

		speed = speedDown;
		speedRotation = speedDown;
		newPos = transform.position;
		angleLimitToSlide = angleLimitToSlide * Mathf.Deg2Rad;

		if(ModeManager.Instance.mode == ModeManager.MODE.SwitchMove) {
			// Starts just above the 0.2 floor of SwitchMove: with speedDown 5 and a 0.02 s step,
			// one braking step takes it to 0.11, so a mismatch flips direction at once.
			speed = 0.21f;
		}
		Vector3 pos = transform.position;
		// Fixed depth; Move and the handlers always keep this z.
		pos.z = 0.002f;
		transform.position = pos;
	}

	/// <summary>
	/// Runs the death test, then, only when at least one pivot exists, refreshes distance and
	/// squared rope length, moves, and recomputes currentAngle and the rotation from the new
	/// position. Die is called without returning, so the same step still moves the player.
	/// </summary>
	private void FixedUpdate() {
		if(IsMortalCollision()) {
			PlayerBehaviour.Instance.Die();
		}
		if(PivotsManager.pivots.Count > 0) {
			transform.position = transform.position;
			distance = (transform.position - ((GameObject)PivotsManager.pivots[PivotsManager.pivots.Count-1]).transform.position).magnitude;
			ropeLenghtFromPivot = RopeLenght();

			Move();

			currentAngle = Common.CalculatePositiveAngle(((GameObject)PivotsManager.pivots[PivotsManager.pivots.Count-1]).transform.position, transform.position);

			if(transform.position != ((GameObject)PivotsManager.pivots[0]).transform.position) {
				// Skipped when the player is exactly on the first pivot; with a single pivot that
				// is the point the angle is measured from.
				transform.rotation = Quaternion.Euler(0, 0, Mathf.Rad2Deg * currentAngle);
			}
		}
	}

	/// <summary>
	/// True when some pair among the colliders overlapping the player's scaled sphere includes a
	/// moving door or moving wall, and the player lies above one and below the other, or left of
	/// one and right of the other, by Common.PositionToObject. Needs at least two overlaps; each
	/// pair is tested in both orders, so either collider may be the mover. Walls read WallMovement
	/// and the optional BackAndForthMovement from their parent.
	/// </summary>
	private bool IsMortalCollision() {
		Collider[] cols = Physics.OverlapSphere(transform.position, transform.localScale.x * sphereCollider.radius, 15);
		if(cols.Length > 1) {
			for(int i = 0; i < cols.Length; i++) {
				for(int j = 0; j < cols.Length; j++) {
					if(i != j) {
						if(cols[i].tag == "Door" && cols[i].GetComponent<DoorMovement>().GetIsMoving() || cols[j].tag == "Door" && cols[j].GetComponent<DoorMovement>().GetIsMoving() || (cols[i].tag == "Wall" && (cols[i].transform.parent.GetComponent<WallMovement>().GetGottaMove()  || cols[i].transform.parent.GetComponent<BackAndForthMovement>() && cols[i].transform.parent.GetComponent<BackAndForthMovement>().GetIsMoving())) || cols[j].tag == "Wall" && (cols[j].transform.parent.GetComponent<WallMovement>().GetGottaMove() || cols[j].transform.parent.GetComponent<BackAndForthMovement>() && cols[j].transform.parent.GetComponent<BackAndForthMovement>().GetIsMoving())) {
							Common.PositionType type1 = Common.PositionToObject(transform.position, cols[i].gameObject);
							Common.PositionType type2 = Common.PositionToObject(transform.position, cols[j].gameObject);
							if((((type1 == Common.PositionType.TopLeft || type1 == Common.PositionType.TopRight) && (type2 == Common.PositionType.BottomLeft || type2 == Common.PositionType.BottomRight)) || ((type1 == Common.PositionType.BottomLeft || type1 == Common.PositionType.BottomRight) && (type2 == Common.PositionType.TopLeft || type2 == Common.PositionType.TopRight)) || ((type1 == Common.PositionType.LeftTop || type1 == Common.PositionType.LeftBottom) && (type2 == Common.PositionType.RightTop || type2 == Common.PositionType.RightBottom)) || ((type1 == Common.PositionType.RightTop || type1 == Common.PositionType.RightBottom) && (type2 == Common.PositionType.LeftTop || type2 == Common.PositionType.LeftBottom)))) {
								return true;
							}
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// One movement step: speed update, optional lengthening or shortening, optional swing, then
	/// one handler resolves the colliders overlapping newPos.
	/// </summary>
	private void Move() {
		isSettingRope = Common.IsSettingRope();

		// First frame the rope-setting input is seen: lengthening is enabled, the countdown may
		// start and MenuBehaviour.Instance.Pause is called. Later frames skip this until
		// setCanMoveDown clears the flag.
		if(!canMoveDown && isSettingRope) {
			canMoveDown = true;
			gottaSlowDown = false;
			TimerManager.Instance.SetCanStartCountDown(true);
			MenuBehaviour.Instance.Pause();
		}

		if(isSettingRope) {
			// Above this height while setting rope the whole step is skipped with speed zeroed: no
			// swing, no collision and no position change.
			if(transform.position.y > 19.8f) {
				speed = 0;
				return;
			}
		}

		SwitchMove();
		// From here to the end of the step isSettingRope is true, so CanSlideOnObject,
		// CollisionOnObjectAndPiece and CollisionOnPiece take their rope-setting branches; SwitchMove has
		// already read the input itself.
		isSettingRope = true;
		if(canMoveDown) {
			MoveDown();
		} 
		if(canSwing) {
			SwingAroundPivot();
		}

		// Overlap radius is half the x scale; the flags are cleared so the handlers below set them
		// fresh.
		cols = Physics.OverlapSphere(newPos, transform.localScale.x/2f);
		isWallOrObjectCollision = false;
		isStoppedCollision = false;
		// None matches no case, so newPos is applied unchanged below.
		switch(CollisionTypeOf(cols)) {
			case CollisionType.CeilingWall:
				for(int i = 0; i < cols.Length-1; i++) { //-1, car sinon ça prend en compte le joueur
					switch(cols[i].tag) {
						case "Wall":
						case "Ceiling":
							CollisionOnObject(cols[i].gameObject);
							break;
					}
				}
				// CollisionOnObject has already written transform.position for each wall and
				// ceiling, so newPos must not be applied afterward.
				isStoppedCollision = true;
				break;

			case CollisionType.OnlyCorner:
				for(int i = 0; i < cols.Length-1; i++) { //-1, car sinon ça prend en compte le joueur
					switch(cols[i].tag) {
						case "Object":
						case "Wall":
						case "Ceiling":
						case "Door":
							CollisionOnObject(cols[i].gameObject);
							break;
					}
				}
				break;

			case CollisionType.SideObjectWall:
				// side1 and side2 let only one top/bottom face and one left/right face act per
				// step; a second collider on the same axis and any corner region are ignored in
				// this case.
				bool side1 = false, side2 = false;
				for(int i = 0; i < cols.Length-1; i++) { //-1, car sinon ça prend en compte le joueur
					switch(cols[i].tag) {
						case "Object":
						case "Wall":
						case "Ceiling":
						case "Door":
						case "Ground":
							Common.PositionType type = PositionOnObject(cols[i].gameObject);
							switch(type) {
								case Common.PositionType.Top:
								case Common.PositionType.Bottom:
									if(!side1) {
										side1 = true;
										CollisionOnObject(cols[i].gameObject);
									}
									break;

								case Common.PositionType.Left:
								case Common.PositionType.Right:
									if(!side2) {
										side2 = true;
										CollisionOnObject(cols[i].gameObject);
									}
									break;
							}
							break;
					}
				}
				break;

			// Only the first piece found is resolved.
			case CollisionType.OnlyPiece:
				for(int i = 0; i < cols.Length-1; i++) { //-1, car sinon ça prend en compte le joueur
					if(cols[i].tag == "Piece") {
						CollisionOnPiece(cols[i].gameObject);
						break;
					}
				}
				isStoppedCollision = true;
				break;

			case CollisionType.PieceAndObject:
				GameObject piece = null, obj = null;
				for(int i = 0; i < cols.Length-1; i++) { //-1, car sinon ça prend en compte le joueur
					switch(cols[i].tag) {
						case "Piece":
							piece = cols[i].gameObject;
							break;
						case "Object":
						case "Wall":
						case "Ceiling":
						case "Door":
							obj = cols[i].gameObject;
							break;
					}
				}
				// When the angle from the player to the object and the player-side rope angle
				// agree within PI_10_22, only the piece is resolved; otherwise the object is
				// handled first.
				float objAngle = Common.CalculatePositiveAngle(transform.position, obj.transform.position);
				float ropeAngle = PlayerRopeAngle(piece);

				if(Common.SameDirection(objAngle, ropeAngle, PI_10_22)) {
					//si le joueur glisse sur le piquet actuel
					if(PivotsManager.pivots.IndexOf(piece) != -1) {
						if(Debug.isDebugBuild) {
							Debug.Log("glissement sur pivot");
						}
						CollisionOnPiece(piece);
					} else {
						CollisionOnPiece(piece);
					}
				} else {
					CollisionOnObjectAndPiece(obj, piece);
					// With speed zeroed, the step CollisionOnPiece computes has length zero, so it
					// only re-seats the player beside the rope; speed is then restored.
					float locSpeed = speed;
					speed = 0;
					CollisionOnPiece(piece);
					speed = locSpeed;
				}
				isStoppedCollision = true;
				break;
		}

		// Handlers that did not stop the step leave newPos to be committed with the current z;
		// once contact ends, directionOnCorner is cleared so the next corner picks a fresh sense.
		if(!isStoppedCollision) {
			transform.position = new Vector3(newPos.x, newPos.y, transform.position.z);
			if(!isWallOrObjectCollision) {
				directionOnCorner = 0;
			}
		}
	}

	/// <summary>
	/// Ramps speed and decides the rope direction. When speed is at least 0.2 and isFalling
	/// disagrees with the input (falling while rope-setting is held, or climbing while it is not),
	/// speed brakes; otherwise it grows. Under 0.2 isFalling flips and speed restarts at 0.2.
	/// Example: speedDown 5, deltaSpeed 1, a 0.02 s step change speed by 0.1 per step, so braking
	/// from 5 takes roughly 48 steps before the flip.
	/// </summary>
	private void SwitchMove() {
		if(speed >= 0.2f && ((isFalling && Common.IsSettingRope()) || (!isFalling && !Common.IsSettingRope()))) {
			gottaSlowDown = true;
		} else {
			gottaSlowDown = false;
		}

		if(gottaSlowDown) {
			speed -= speedDown * Time.fixedDeltaTime * deltaSpeed;
		} else if(waterFallColliders.Count <= 0) {
			speed += speedDown * Time.fixedDeltaTime * deltaSpeed;
		} else {
			speed += 3 * speedDown * Time.fixedDeltaTime * deltaSpeed;
		}

		// Inside a waterfall the player always falls and speed stays between 0 and three times
		// speedDown, so the 0.2 flip never happens there.
		if(waterFallColliders.Count > 0) {
			isFalling = true;
			if(speed < 0f) {
				speed = 0;
			} else if(speed > 3 * speedDown) {
				speed = 3 * speedDown;
			}
		} else {
			if(speed < 0.2f) {
				isFalling = !isFalling;
				speed = 0.2f;
			} else if(speed > speedDown) {
				speed = speedDown;
			}
		}
	}

	/// <summary>
	/// True when the player is above the line through o whose slope is Common.LinearFunction(o);
	/// the intercept comes from o's own position.
	/// </summary>
	private bool isAboveRope(GameObject o) {
		float slope = Common.LinearFunction(o);
		return transform.position.y > slope * transform.position.x + (o.transform.position.y - slope*o.transform.position.x);
	}

	/// <summary>
	/// Turns GetRopeAngle's value a quarter turn one way or the other, depending on the player's
	/// side of the rope line and on the half of the circle the angle lies in, then wraps it into
	/// [0, 2π). Example: a rope angle of π/3 gives 5π/6 with the player below the line and 11π/6
	/// with the player above it.
	/// </summary>
	private float PlayerRopeAngle(GameObject o) {
		float angle = GetRopeAngle(o);
		if(!isAboveRope(o)) {
			//si angle devant
			if(angle < Mathf.PI) {
				angle += PI_1_2;
			} else {
				angle -= PI_1_2;
			}
		} else {
			if(angle < Mathf.PI) {
				angle -= PI_1_2;
				if(angle < 0) {
					angle += PI_2;
				}
			} else {
				angle += PI_1_2;
				if(angle > PI_2) {
						angle -= PI_2;
				}
			}
		}
		return angle % (PI_2);
	}

	/// <summary>
	/// Flags which kinds of collider overlap, then picks one case by priority: piece with any solid
	/// but ground, piece alone, corner without face contact, ceiling plus wall, then any face,
	/// wall, ceiling or ground. Objects and doors count as a face only when the player is level
	/// with a side; any other region, including None for a centre inside their bounds, counts as a
	/// corner. Example: a door touched at a corner plus a wall gives OnlyCorner, not CeilingWall.
	/// </summary>
	private CollisionType CollisionTypeOf(Collider[] cols) {
		bool hasWall = false,
			hasCeiling = false,
			hasGround = false,
			hasObject = false, 
			hasCorner = false, 
			hasPiece = false;
		for(int i = 0; i < cols.Length; i++) {
			switch(cols[i].tag) {
				case "Ceiling":
					hasCeiling = true;
					break;

				case "Wall":
					hasWall = true;
					break;

				case "Ground":
					hasGround = true;
					break;

				case "Object":
				case "Door":
					Common.PositionType type = PositionOnObject(cols[i].gameObject);
					switch(type) {
						case Common.PositionType.Left:
						case Common.PositionType.Top:
						case Common.PositionType.Right:
						case Common.PositionType.Bottom:
							hasObject = true;
							break;

						default:
							hasCorner = true;
							break;
					}
					break;

				case "Piece":
					hasPiece = true;
					break;
			}
		}
		if(hasPiece) {
			if(hasObject || hasCorner || hasWall || hasCeiling) {
				return CollisionType.PieceAndObject;
			}
		}
		if(hasPiece) {
			return CollisionType.OnlyPiece;
		}
		if(!hasObject && hasCorner) {
			return CollisionType.OnlyCorner;
		}
		if(hasCeiling && hasWall) {
			return CollisionType.CeilingWall;
		}
		if(hasObject || hasWall || hasCeiling || hasGround) {
			return CollisionType.SideObjectWall;
		}

		return CollisionType.None;
	}

	/**
	 * Renvoit l'angle entre le piquet stocké dans l'objet et le piquet placé juste avant
	 * @param  o Objet (takodana)
	 * @return angle
	 */ 
	private float GetRopeAngle(GameObject o) {
		// Pieces are numbered by the text after their first five characters, parsed with
		// Convert.ToInt32. Scans all pivots but the last for the first one numbered above o and
		// returns the angle from the pivot before it to that one; returns -1 when there is none.
		int index = Convert.ToInt32(o.name.Substring(5));
		for(int i = 0; i < PivotsManager.pivots.Count-1; i++) {
			if(Convert.ToInt32(((GameObject)PivotsManager.pivots[i]).name.Substring(5)) > index) {
				Vector3 pos1 = ((GameObject)PivotsManager.pivots[i-1]).transform.position;
				Vector3 pos2 = ((GameObject)PivotsManager.pivots[i]).transform.position;
				// A tiny y nudge keeps the pair from lying at exactly the same height.
				if(pos1.y - pos2.y == 0) {
					pos1 += new Vector3(0, 0.000001f, 0);
				}
				return Common.CalculatePositiveAngle(pos1, pos2);
			}
		}
		return -1;
	}

	/**
	 * Créer la collision entre deux pièces
	 * @param  o Objet (takodana)
	 * @return rien
	 */ 
	private void CollisionOnPiece(GameObject o) {
		// Finds the rope segment for piece o the same way as GetRopeAngle, steps the player along
		// it and sets it just beside it; does nothing when no later-numbered pivot exists. The
		// 0.01 nudge on the first point keeps two pivots at equal height from giving a zero slope,
		// which -1/alpha below divides by.
		int index = Convert.ToInt32(o.name.Substring(5));
		for(int i = 0; i < PivotsManager.pivots.Count-1; i++) {
			if(Convert.ToInt32(((GameObject)PivotsManager.pivots[i]).name.Substring(5)) > index) {
				Vector3 ppos1 = ((GameObject)PivotsManager.pivots[i - 1]).transform.position;
				ppos1 += new Vector3(0, -0.01f, 0);
				Vector3 ppos2 = ((GameObject)PivotsManager.pivots[i]).transform.position;
				float ropeAngle = PlayerRopeAngle(o);
				int dir1 = Common.Direction(ropeAngle, gravityAngle);
				int dir2 = Common.Direction(ropeAngle, (currentAngle + Mathf.PI) % PI_2);
				// dir1 and dir2 compare the rope angle with gravity and with the reversed player
				// angle; while setting rope the step runs even when they differ.
				if(isSettingRope || dir1 == dir2) {
					int direction;
					float alpha = Common.LinearFunction(ppos1, ppos2);
					float angle = GetRopeAngle(o);
					// direction chooses the way along the rope line from falling or climbing, from
					// the half of the circle the segment angle is in, and from whether gravity or
					// the reversed player angle lies within a quarter turn of that angle.
					if(isFalling) {
						if(angle > Mathf.PI) {
							if(isSettingRope) {
								if(Common.SameDirection(angle, gravityAngle, PI_1_2)) {
									direction = -1;
								} else {
									direction = 1;
								}
							} else {
								if(Common.SameDirection(angle, currentAngle + Mathf.PI, PI_1_2)) {
									direction = -1;
								} else {
									direction = 1;
								}
							}
						} else {
							if(isSettingRope) {
								if(Common.SameDirection(angle, gravityAngle, PI_1_2)) {
									direction = 1;
								} else {
									direction = -1;
								}
							} else {
								if(Common.SameDirection(angle, currentAngle + Mathf.PI, PI_1_2)) {
									direction = 1;
								} else {
									direction = -1;
								}
							}
						}
					} else {
						if(angle > Mathf.PI) {
							if(Common.SameDirection(angle, currentAngle + Mathf.PI, PI_1_2)) {
								direction = -1;
							} else {
								direction = 1;
							}
						} else {
							if(Common.SameDirection(angle, currentAngle + Mathf.PI, PI_1_2)) {
								direction = 1;
							} else {
								direction = -1;
							}
						}
					}

					float distance;
					float angleBet;
					// angleBet is gravity minus the rope angle, wrapped across 0/2π. Example: rope
					// angle 0.2 and gravity 6.0 give 6.0 − 2π − 0.2 ≈ −0.48, so the slide step is
					// sin(0.48) ≈ 0.46 of speed * fixedDeltaTime.
					if(ropeAngle < PI_1_2) {
						if(gravityAngle > ropeAngle + Mathf.PI) {
							angleBet = gravityAngle - PI_2 - ropeAngle;
						} else {
							angleBet = gravityAngle - ropeAngle;
						}
					} else if(ropeAngle > PI_3_2) {
						if(gravityAngle < ropeAngle - Mathf.PI) {
							angleBet = gravityAngle + PI_2 - ropeAngle;
						} else {
							angleBet = gravityAngle - ropeAngle;
						}
					} else {
						angleBet = gravityAngle - ropeAngle;
					}
					// Climbing while setting rope moves a full speed step; otherwise the step
					// shrinks to zero as gravity lines up with the rope angle.
					if(!isFalling && isSettingRope) {
						distance = speed * Time.fixedDeltaTime;
					} else {
						distance = Mathf.Sin(Mathf.Abs(angleBet)) * speed * Time.fixedDeltaTime;
					}

					// Steps along the line of slope alpha through the player, projects onto the
					// rope with Common.LineLineIntersection, then offsets along the perpendicular
					// slope -1/alpha by half the x scale plus 0.1 on the player's side, chosen
					// from aboveRope and the sign of alpha.
					newPos = Common.CircleLineIntersection(transform.position, distance, alpha, direction);

					Vector3 rotPos = Common.LineLineIntersection(o, newPos);
					bool aboveRope = isAboveRope(o);
					int dir;
					if(aboveRope) {
						if(alpha > 0) {
							dir = -1;
						} else {
							dir = 1;
						}
					} else {
						if(alpha > 0) {
							dir = 1;
						} else {
							dir = -1;
						}
					}
					newPos = Common.CircleLineIntersection(rotPos, transform.localScale.x/2f + 0.1f, -1f/alpha, dir);
					newPos.z = transform.position.z;
					transform.position = newPos;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Slides when allowed; otherwise pins the player against the touched face at the scaled
	/// collider radius, keeping the other coordinate. For corner regions and None, newPos keeps its
	/// current value and that is written.
	/// </summary>
	private void CollisionOnObject(GameObject o) {
		isWallOrObjectCollision = true;

		if(canSlide && CanSlideOnObject(o)) {
			SlideAgainstObject(o);
		} else {
			isStoppedCollision = true;
			Common.PositionType type = PositionOnObject(o);
			switch(type) {
				case Common.PositionType.Top:
					newPos = new Vector3(transform.position.x, o.collider.bounds.max.y + transform.localScale.x * sphereCollider.radius, transform.position.z);
					break;
				case Common.PositionType.Bottom:
					newPos = new Vector3(transform.position.x, o.collider.bounds.min.y - transform.localScale.x * sphereCollider.radius, transform.position.z);
					break;
				case Common.PositionType.Left:
					newPos = new Vector3(o.collider.bounds.min.x - transform.localScale.x * sphereCollider.radius, transform.position.y, transform.position.z);
					break;
				case Common.PositionType.Right:
					newPos = new Vector3(o.collider.bounds.max.x + transform.localScale.x * sphereCollider.radius, transform.position.y, transform.position.z);
					break;
			}
			transform.position = new Vector3(newPos.x, newPos.y, transform.position.z);
		}
	}
	
	/// <summary>
	/// Corners and None always allow sliding. On left/right faces sliding needs rope-setting and,
	/// when falling, currentAngle inside (π/2, 3π/2) with gravity.y above 0 or outside it with
	/// gravity.y below 0; top/bottom faces use currentAngle against π and the sign of gravity.x.
	/// Without rope-setting, faces always block.
	/// </summary>
	private bool CanSlideOnObject(GameObject o) {
		switch(PositionOnObject(o)) {
			case Common.PositionType.Left:
			case Common.PositionType.Right:
				if(isSettingRope) {
					if(isFalling) {
						if((currentAngle > PI_1_2 && currentAngle < PI_3_2 && Physics.gravity.y > 0) || ((currentAngle < PI_1_2 || currentAngle > PI_3_2) && Physics.gravity.y < 0)) {
							return true;
						}
					} else {
						return true;
					}
				} else {
					return false;
				}
				break;
			case Common.PositionType.Top:
			case Common.PositionType.Bottom:
				if(isSettingRope) {
					if(isFalling) {
						if(currentAngle < Mathf.PI && Physics.gravity.x > 0|| currentAngle > Mathf.PI && Physics.gravity.x < 0) {
							return true;
						}
					} else {
						return true;
					}
				} else {
					return false;
				}
				break;
			default:
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Slides along obj when climbing while setting rope or when GottaSlideToBackOnObjectAndPiece
	/// agrees; otherwise only marks the step stopped and leaves positioning to the CollisionOnPiece
	/// call that follows in Move.
	/// </summary>
	private void CollisionOnObjectAndPiece(GameObject obj, GameObject piece) {
		isWallOrObjectCollision = true;

		if(canSlide && ((isSettingRope && !isFalling) || GottaSlideToBackOnObjectAndPiece(obj, piece))) {
			SlideAgainstObject(obj);
		} else {
			isStoppedCollision = true;
		}
	}

	/// <summary>
	/// Compares the sign of the rope slope at piece with the gravity component for the corner
	/// region of obj the player is in; face regions, None, a zero slope or a zero gravity
	/// component give false. Example: at LeftTop with a positive slope and gravity.y below 0 it
	/// returns true.
	/// </summary>
	private bool GottaSlideToBackOnObjectAndPiece(GameObject obj, GameObject piece) {
		float alpha = Common.LinearFunction(piece);
		switch(Common.PositionToObject(transform.position, obj)) {
			case Common.PositionType.LeftTop:
			case Common.PositionType.LeftBottom:
				if((alpha > 0 && Physics.gravity.y < 0) || (alpha < 0 && Physics.gravity.y > 0)) {
					return true;
				}
				break;
			case Common.PositionType.RightTop:
			case Common.PositionType.RightBottom:
				if((alpha < 0 && Physics.gravity.y < 0) || (alpha > 0 && Physics.gravity.y > 0)) {
					return true;
				}
				break;
			case Common.PositionType.TopLeft:
			case Common.PositionType.TopRight:
				if((alpha < 0 && Physics.gravity.x < 0) || (alpha > 0 && Physics.gravity.x > 0)) {
					return true;
				}
				break;
			case Common.PositionType.BottomRight:
			case Common.PositionType.BottomLeft:
				if((alpha > 0 && Physics.gravity.x < 0) || (alpha < 0 && Physics.gravity.x > 0)) {
					return true;
				}
				break;
		}
		return false;
	}

	/// <summary>
	/// Clamps to [-1, 1], reshapes the magnitude with EZAnimation.quadraticOut over a unit range
	/// keeping the sign, and clamps again. Callers pass gravity's share along the face, such as
	/// gravity.y / (|gravity.y| + |gravity.x|), which is -1 for gravity straight down.
	/// </summary>
	private float SlideFct(float factor) {
		factor = Mathf.Clamp(factor, -1, 1);
		factor = Mathf.Sign(factor) * EZAnimation.quadraticOut(Mathf.Abs(factor), 0, 1, 1);
		factor = Mathf.Clamp(factor, -1, 1);
		return factor;
	}

	/// <summary>
	/// Moves one step along the touched part of o and commits it. On a face the player is pinned at
	/// half its scale outside it and moves along it, by gravity's share when falling or by
	/// currentAngle's half when climbing, recording directionOnCorner for a following corner. On a
	/// corner it rolls round the corner point, choosing directionOnCorner from currentAngle only
	/// when it is 0 and reversing it when climbing.
	/// </summary>
	private void SlideAgainstObject(GameObject o) {
		newPos = transform.position;
		float distance = 0f;
		float localSpeed = speed;
		// With the default speedRateOnObject of 1/2, a speed of 5 slides at 2.5 on objects and
		// doors.
		if(o.tag == "Object" || o.tag == "Door") {
			localSpeed = speed * speedRateOnObject;
		}
		float deltaTime = Mathf.Min(Time.fixedDeltaTime, 0.1f);
		switch(PositionOnObject(o)) {
			case Common.PositionType.Right:
				newPos.x = o.collider.bounds.max.x + transform.localScale.x/2;
				if(isFalling) {
					distance = localSpeed * Time.fixedDeltaTime * SlideFct(Physics.gravity.y / (Mathf.Abs(Physics.gravity.y) + Mathf.Abs(Physics.gravity.x)));
				} else {
					if(currentAngle > PI_1_2 && currentAngle < PI_3_2) {
						distance = -1 * localSpeed * Time.fixedDeltaTime;
					} else {
						distance = localSpeed * Time.fixedDeltaTime;
					}
				}
				newPos.y = newPos.y + distance;
				directionOnCorner = -1;
				break;

			case Common.PositionType.Left:
				newPos.x = o.collider.bounds.min.x - transform.localScale.x/2;
				if(isFalling) {
					distance = localSpeed * Time.fixedDeltaTime * SlideFct(Physics.gravity.y / (Mathf.Abs(Physics.gravity.y) + Mathf.Abs(Physics.gravity.x)));
				} else {
					if(currentAngle > PI_1_2 && currentAngle < PI_3_2) {
						distance = -1 * localSpeed * Time.fixedDeltaTime;
					} else {
						distance = localSpeed * deltaTime;
					}
				}
				newPos.y = newPos.y + distance;
				directionOnCorner = 1;
				break;

			case Common.PositionType.Top:
				newPos.y = o.collider.bounds.max.y + transform.localScale.z/2;
				if(isFalling) {
					distance = localSpeed * Time.fixedDeltaTime * SlideFct(Physics.gravity.x / (Mathf.Abs(Physics.gravity.y) + Mathf.Abs(Physics.gravity.x)));
				} else {
					if(currentAngle < Mathf.PI) {
						distance = -1 * localSpeed * Time.fixedDeltaTime;
					} else {
						distance = localSpeed * Time.fixedDeltaTime;
					}
				}
				newPos.x = newPos.x + distance;
				directionOnCorner = (int)Mathf.Sign(distance);
				break;

			case Common.PositionType.Bottom:
				newPos.y = o.collider.bounds.min.y - transform.localScale.z/2;
				if(isFalling) {
					distance = localSpeed * Time.fixedDeltaTime * SlideFct(Physics.gravity.x / (Mathf.Abs(Physics.gravity.y) + Mathf.Abs(Physics.gravity.x)));
				} else {
					if(currentAngle < Mathf.PI) {
						distance = -1 * localSpeed * Time.fixedDeltaTime;
					} else {
						distance = localSpeed * Time.fixedDeltaTime;
					}
				}
				newPos.x = newPos.x + distance;
				directionOnCorner = (int)Mathf.Sign(distance);
				break;

			case Common.PositionType.RightTop:
				if(directionOnCorner == 0) {
					if(currentAngle < PI_3_4 || currentAngle > PI_7_4) {
						directionOnCorner = 1;
					} else {
						directionOnCorner = -1;
					}
					if(!isFalling) {
						directionOnCorner *= -1;
					}
				}
				newPos = Common.CirclesIntersection(new Vector3(o.collider.bounds.max.x, o.collider.bounds.max.y, 0), transform.localScale.x/2, transform.position, localSpeed * Time.fixedDeltaTime, directionOnCorner);
				break;

			case Common.PositionType.LeftTop:
				if(directionOnCorner == 0) {
					if(currentAngle < PI_5_4 && currentAngle > PI_1_4) {
						directionOnCorner = 1;
					} else {
						directionOnCorner = -1;
					}
					if(!isFalling) {
						directionOnCorner *= -1;
					}
				}
				newPos = Common.CirclesIntersection(new Vector3(o.collider.bounds.min.x, o.collider.bounds.max.y, 0), transform.localScale.x/2, transform.position, localSpeed * Time.fixedDeltaTime, directionOnCorner);
				break;

			case Common.PositionType.RightBottom:
				if(directionOnCorner == 0) {
					if(currentAngle < PI_1_4 || currentAngle > PI_5_4) {
						directionOnCorner = -1;
					} else {
						directionOnCorner = 1;
					}
					if(!isFalling) {
						directionOnCorner *= -1;
					}
				}
				newPos = Common.CirclesIntersection(new Vector3(o.collider.bounds.max.x, o.collider.bounds.min.y, 0), transform.localScale.x/2, transform.position, localSpeed * Time.fixedDeltaTime, directionOnCorner);
				break;

			case Common.PositionType.LeftBottom:
				if(directionOnCorner == 0) {
					if(currentAngle < PI_7_4 && currentAngle > PI_3_4) {
						directionOnCorner = -1;
					} else {
						directionOnCorner = 1;
					}
					if(!isFalling) {
						directionOnCorner *= -1;
					}
				}
				newPos = Common.CirclesIntersection(new Vector3(o.collider.bounds.min.x, o.collider.bounds.min.y, 0), transform.localScale.x/2, transform.position, localSpeed * Time.fixedDeltaTime, directionOnCorner);
				break;
			default:
				// Centre inside the bounds: newPos stays the current position, so the player does
				// not move this step.
				if(Debug.isDebugBuild) {
					Debug.Log("problème de localisation sur l'objet");
				}
				break;
		}
		newPos.z = transform.position.z;
		transform.position = newPos;
	}

	/// <summary>
	/// Classifies the player's centre against o's axis-aligned bounds: outside in x gives a Right
	/// or Left type refined by y, inside the x range gives Top or Bottom. A centre within the box,
	/// edges included, returns None.
	/// </summary>
	private Common.PositionType PositionOnObject(GameObject o) {
		if(transform.position.x > o.collider.bounds.max.x) {
			if(transform.position.y > o.collider.bounds.max.y) {
				return Common.PositionType.RightTop;
			} else if(transform.position.y < o.collider.bounds.min.y) {
				return Common.PositionType.RightBottom;
			} else {
				return Common.PositionType.Right;
			}
		} else if (transform.position.x < o.collider.bounds.min.x) {
			if(transform.position.y > o.collider.bounds.max.y) {
				return Common.PositionType.LeftTop;
			} else if(transform.position.y < o.collider.bounds.min.y) {
				return Common.PositionType.LeftBottom;
			} else {
				return Common.PositionType.Left;
			}
		} else {
			if(transform.position.y < o.collider.bounds.min.y) {
				return Common.PositionType.Bottom;
			} else if(transform.position.y > o.collider.bounds.max.y) {
				return Common.PositionType.Top;
			}
		}
		return Common.PositionType.None;
	}

	/// <summary>
	/// Lengthens or shortens the rope by speed * fixedDeltaTime and scales the player's offset from
	/// the last pivot to match; z holds the x offset. Climbing stops once the rope would reach 0.1
	/// or less, leaving the rate at 1. Example: distance 2, speed 5, a 0.02 s step: falling gives
	/// rate 2.1/2 = 1.05 and distance 2.1, climbing 0.95 and 1.9.
	/// </summary>
	private void MoveDown() {
		distanceRate = 1;
		PlayerAnimManager.Instance.SetIsFalling(isFalling);
		float localSpeed = speed * Time.fixedDeltaTime;
		if(isFalling) {
			distanceRate = (distance + localSpeed) / distance;
			distance += localSpeed;
		} else if(distance - localSpeed > 0.1f) {
			distanceRate = (distance - localSpeed) / distance;
			distance -= localSpeed;
		}
		float y = (transform.position.y - ((GameObject)PivotsManager.pivots[PivotsManager.pivots.Count-1]).transform.position.y) * distanceRate;
		float z = (transform.position.x - ((GameObject)PivotsManager.pivots[PivotsManager.pivots.Count-1]).transform.position.x) * distanceRate;
		newPos = new Vector3(((GameObject)PivotsManager.pivots[PivotsManager.pivots.Count-1]).transform.position.x + z, ((GameObject)PivotsManager.pivots[PivotsManager.pivots.Count-1]).transform.position.y + y, transform.position.z);
	}

	/// <summary>
	/// Steps newPos around the last pivot toward the rest point restPos, which lies distance away in
	/// the direction of gravityAngle. The swing grows by 1.25 per step until
	/// directionToReachPosition changes sign at the rest point, then brakes while stepping the
	/// reversed way, and restarts from playerGravityAngle once under 0.1. Skipped when the rope is
	/// shorter than one step.
	/// </summary>
	private void SwingAroundPivot() {
		if(distance >= speedRotation * Time.fixedDeltaTime) {
			Vector3 restPos = new Vector3(distance * Mathf.Sin(gravityAngle), -1 * distance * Mathf.Cos(gravityAngle), 0) + ((GameObject)PivotsManager.pivots[PivotsManager.pivots.Count-1]).transform.position;

			// Keeps the larger of the stored and the current gap, so playerGravityAngle holds the
			// widest swing since the last restart.
			float old = playerGravityAngle;
			PlayerGravityAngle();
			if(old < playerGravityAngle) {
				PlayerGravityAngle();
			} else {
				playerGravityAngle = old;
			}

			// A restart sets the rate to playerGravityAngle / (π/16), so a gap of π/4 gives 4;
			// when it was braking, the gap is remeasured first. Below 0.01 the rate is only raised
			// to 0.1.
			if(speedRotation < 0.01f) {
				speedRotation = 0.1f;
			} else if(speedRotation < 0.1f) {
				bool wasDecreasingSpeed = isDecreasingSpeed;
				isDecreasingSpeed = false;
				if(gottaStopToSwing) {
					gottaStopToSwing = false;
				}
				if(wasDecreasingSpeed) PlayerGravityAngle();
				resettingTime = Time.time;
				speedRotation = playerGravityAngle / PI_1_16;
			}
			if(newPos != restPos) {
				int prevDirection = directionToReachPosition;
				CalculateDirectionToReachPosition();
				// Each crossing of the rest point toggles between growing and braking and restarts
				// the timer; entering braking saves the current rate.
				if(prevDirection != directionToReachPosition) {
					resettingTime = Time.time;
					if(isDecreasingSpeed) {
						isDecreasingSpeed = false;
					} else {
						isDecreasingSpeed = true;
						speedRotationBeforeDecreasing = speedRotation;
					}
				}

				float sinceReset = Time.time - resettingTime;
				// ropeLenghtFromPivot is squared, so ratio reaches 1 at a rope length of 4; a
				// length of 2 gives 4/16 = 0.25.
				float ratio = ropeLenghtFromPivot/16;
				if(ratio > 1) ratio = 1;
				if(sinceReset >= PI_1_8) {
					increasingSpeedRate = 1.25f;
				} else {
					increasingSpeedRate = 2f/(Mathf.Pow(ratio, 2) * Mathf.Cos(4 * sinceReset));
				}
				if(increasingSpeedRate > 1.25f) {
					increasingSpeedRate = 1.25f;
				}
				if(speedRotationBeforeDecreasing < 1f) {
					speedRotationBeforeDecreasing = 1f;
				}
				// The braking factor falls with time, with the saved rate and on shorter ropes,
				// floored at 0.1. Example: at the crossing with a saved rate of 4 and ratio 1 it
				// is 1 − 0.1 − 0 = 0.9; with ratio 0.25 about 0.52.
				decreasingSpeedRate = Mathf.Cos(3.5f * sinceReset) - 0.025f * speedRotationBeforeDecreasing - (1 - Mathf.Pow(ratio, 0.35f));
				if(decreasingSpeedRate < 0.1f) {
					decreasingSpeedRate = 0.1f;
				}

				Vector3 pivotPos = ((GameObject)PivotsManager.pivots[PivotsManager.pivots.Count-1]).transform.position;
				int newDirection = directionToReachPosition;
				// Reversed when the player is above the pivot, or level with it and to its left.
				if(transform.position.y > pivotPos.y || transform.position.y == pivotPos.y && transform.position.x < pivotPos.x) {
					newDirection *= -1;
				}
				if(!isDecreasingSpeed) {
					speedRotation *= increasingSpeedRate;
					// The second cap only applies under maxSpeedRotation; with a max of 5 and a
					// gap of 0.2 rad it is 3, so small swings stay slow.
					if(speedRotation > maxSpeedRotation) {
						speedRotation = maxSpeedRotation;	
					} else if(speedRotation > maxSpeedRotation * playerGravityAngle * 3) {
						speedRotation = maxSpeedRotation * playerGravityAngle * 3;	
					}
					newPos = Common.CirclesIntersection(((GameObject)PivotsManager.pivots[PivotsManager.pivots.Count-1]).transform.position, distance, newPos, speedRotation * Time.fixedDeltaTime, newDirection);
				} else {
					speedRotation *= decreasingSpeedRate;
					speedRotation = Mathf.Lerp(lastSpeedRotation, speedRotation, 1/2f);
					lastSpeedRotation = speedRotation;
					newPos = Common.CirclesIntersection(((GameObject)PivotsManager.pivots[PivotsManager.pivots.Count-1]).transform.position, distance, newPos, speedRotation * Time.fixedDeltaTime, -1 * newDirection);
				}

				// Once nearly stopped within 0.005 rad of gravityAngle the player snaps to the
				// rest point; the branches handle the two angles lying on opposite sides of 0/2π.
				float speedLimit = 0.002f;
				if(speedRotation < speedLimit) {
					float precision = 0.005f;
					if(currentAngle > Mathf.PI) {
						if(gravityAngle > Mathf.PI) {
							if(Mathf.Abs(currentAngle - gravityAngle) < precision) {
								newPos = restPos;
							}
						} else {
							if(Mathf.Abs(currentAngle - PI_2 - gravityAngle) < precision) {
								newPos = restPos;
							}
						}
					} else {
						if(gravityAngle > Mathf.PI) {
							if(Mathf.Abs(currentAngle - (gravityAngle - PI_2)) < precision) {
								newPos = restPos;
							}
						} else {
							if(Mathf.Abs(currentAngle - PI_2 - (gravityAngle - PI_2)) < precision) {
								newPos = restPos;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Unsigned gap between currentAngle and gravityAngle, taken across 0/2π when one is in the
	/// first quarter and the other in the last. Example: gravity 0.2 and current 6.0 give 0.2 + (2π
	/// − 6.0) ≈ 0.48.
	/// </summary>
	private void PlayerGravityAngle() {
		if(gravityAngle < PI_1_2 && currentAngle > PI_3_2) {
			playerGravityAngle = gravityAngle + (PI_2 - currentAngle);
		} else if(currentAngle < PI_1_2 && gravityAngle > PI_3_2) {
			playerGravityAngle = currentAngle + (PI_2 - gravityAngle);
		} else if(currentAngle > gravityAngle) {
			playerGravityAngle = currentAngle - gravityAngle;
		} else if(currentAngle < gravityAngle) {
			playerGravityAngle = gravityAngle - currentAngle;
		} else {
			playerGravityAngle = 0;
		}
	}

	public int GetDirection() {
		return directionToReachPosition;
	}

	public bool GetIsFalling() {
		return isFalling;
	}

	/// <summary>
	/// Same distance FixedUpdate computes; needs at least one pivot.
	/// </summary>
	public void UpdateDistance() {
		distance = (transform.position - ((GameObject)PivotsManager.pivots[PivotsManager.pivots.Count-1]).transform.position).magnitude;
	}

	public void SetIsFalling(bool b) {
		isFalling = b;
	}

	public float GetDistanceRate() {
		return distanceRate;
	}

	public bool GetCanSlide() {
		return canSlide;
	}

	public void SetSpeed(float f) {
		speed = f;
	}

	/// <summary>
	/// Scales the current speed and both base speeds together; SpeedDot scales only the current
	/// speed, which SwitchMove clamps against speedDown next step.
	/// </summary>
	public void SetSpeeds(float f) {
		speed *= f;
		speedDown *= f;
		speedDownAcc *= f;
	}

	public void SpeedDot(float f) {
		speed *= f;
	}

	public void SpeedRotationDot(float f) {
		speedRotation *= f;
	}

	private float RopeLenght() {
		return (((GameObject)PivotsManager.pivots[PivotsManager.pivots.Count-1]).transform.position - transform.position).sqrMagnitude;
	}

	/// <summary>
	/// Sign of gravityAngle − currentAngle taken the short way round: +1 when gravity lies less
	/// than π ahead, −1 when less than π behind; a difference of exactly 0 or ±π keeps the previous
	/// value. Example: gravity 0.2, current 6.0 give −5.8, inside (−2π, −π), so +1.
	/// </summary>
	private void CalculateDirectionToReachPosition() {
		if(0 < gravityAngle-currentAngle && gravityAngle-currentAngle < Mathf.PI || -PI_2 < gravityAngle-currentAngle && gravityAngle-currentAngle < -Mathf.PI) {
			directionToReachPosition = 1;
		} else if(-Mathf.PI < gravityAngle-currentAngle && gravityAngle-currentAngle < 0 || Mathf.PI < gravityAngle-currentAngle && gravityAngle-currentAngle < PI_2) {
			directionToReachPosition = -1;
		}
	}

	public bool GetGottaMoveToDiamond() {
		return gottaMoveToDiamond;
	}

	public void SetGottaMoveToDiamond(bool b) {
		gottaMoveToDiamond = b;
	}

	public WindBehaviour GetWindWB() {
		return windWB;
	}

	public void SetWindWB(WindBehaviour wb) {
		windWB = wb;
	}

	/// <summary>
	/// Rest direction in radians: the rest point is the pivot plus (sin, −cos) of this angle times
	/// the rope length.
	/// </summary>
	public void SetGravityAngle(float f) {
		gravityAngle = f;
	}

	public float GetSpeedDown() {
		return speedDown;
	}

	public ArrayList GetWaterFallColliders() {
		return waterFallColliders;
	}

	/// <summary>
	/// Clearing it lets the first-time setup in Move run again at the next rope-setting input.
	/// </summary>
	public void setCanMoveDown(bool b) {
		canMoveDown = b;
	}

	public void SetCanSlide(bool b) {
		canSlide = b;
	}

	public float GetLastSpeedRotation() {
		return lastSpeedRotation;
	}

	public void SetCanSwing(bool b) {
		canSwing = b;
	}

	public void SetGottaStopToSwing(bool b) {
		gottaStopToSwing = b;
	}
}
