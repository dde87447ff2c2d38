/*
 * Stateless math, array, random and conversion helpers. The random helpers draw from
 * UnityEngine.Random's global generator, and the conversion helpers cast rays into the current
 * physics scene against the Ground layer. Steering works in radians in the XZ plane:
 * GetOrientation gives a target heading, TurnToFace clamps one step toward it, and
 * CalculateSpeedForTTFOT gives a rate that TurnToFaceOverTime applies each frame. WrapAngle keeps
 * all three within plus or minus pi.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZalmeRa
{
	public static class LairMaths
	{
		public static UnityEngine.Random random;

		#region GameMath
		//This function takes an int value (input), between 
		//inputMin and inputMax and returns what the equivalent 
		//number in a range between outputMin and outputMax;
		//example: input is within the range 50-100, output is 0-10
		//call: ProportionalOffset(75,50,100, 0, 10) = 5
		public static int ProportionalOffset(int input, int inputMin, int inputMax, 
		                                     int outputMin, int outputMax)
		{
			float fraction = ProportionalOffset(input, inputMin, inputMax);
			// The cast truncates toward zero and nothing is clamped: input 76 gives 0.52 times 10,
			// so 5, while input 120 gives 14.
			return (int) (fraction * (outputMax - outputMin)) + outputMin;
		}
		
		//This is the same as above, but simply returns a value between 0 and 1
		public static float ProportionalOffset(int input, int inputMin, int inputMax)
		{
			// Equal min and max divide by zero in float, giving infinity or NaN rather than an
			// exception.
			return ((float) (input - inputMin))/(float)(inputMax - inputMin);
		}

		#endregion

		#region Transform Stuff

		//This resets a transform back to 0,0,0
		public static void ResetTransform(Transform input)
		{
			// These are local values, so the object lands on its parent's origin with scale one,
			// not at the world origin.
			input.transform.localPosition = Vector3.zero;
			input.transform.localScale = Vector3.one;
			input.transform.localRotation = Quaternion.identity;
		}

		//copy the position of one transform into another
		public static void CopyTransform(Transform destination, Transform source)
		{
			// Position and rotation are copied in world space but scale is local, so with
			// different parents the apparent size can differ.
			destination.position = source.position;
			destination.localScale = source.localScale;
			destination.rotation = source.rotation;
		}

		#endregion

		#region ectra
		/// <summary>
		/// Get the perpendicular of a 2D line. It's easy in 2D, and this is what you likely need.
		/// E.g. for a line going up and to the right, the perpendicular would be left or right, not perpendicular to the partcile plane which would be into the camera.
		/// </summary>
		/// <returns>The perpendicular.</returns>
		/// <param name="direction">Direction.</param>
		/// <param name="leftPerpendicular">If set to <c>true</c> left perpendicular.</param>
		public static Vector3 GetPerpendicular(Vector3 direction, bool leftPerpendicular)
		{
			// Swapping x and z and then negating one of them turns the vector 90 degrees in the XZ
			// plane and keeps y: forward (0,0,1) becomes (-1,0,0) for left and (1,0,0) for right.
			float temp = direction.x;
			direction.x = direction.z;
			direction.z = temp;
			
			if (leftPerpendicular)
			{
				direction.x *= -1;
			}
			else
			{
				direction.z *= -1;
			}
			return direction;
		}

		public static int NegativeMod(int number, int mod)
		{
			int returnValue = number % mod;
			// The C# remainder keeps the sign of number, so -1 mod 5 gives -1, which becomes 4; a
			// mod of zero throws DivideByZeroException.
			return (returnValue < 0) ? returnValue + mod : returnValue;
		}
		#endregion

		#region Casting Functions
		public static long FloorDoubleToLong(double value)
		{
			long returnLong = (long) value;
			// The cast truncates toward zero, so negative fractions need one subtracted: -2.5
			// casts to -2, is below it, and becomes -3, while -2.0 stays -2.
			return (value < returnLong) ? returnLong - 1 : returnLong;
		}
		
		public static int FloorDouble(double value)
		{
			int returnValue = (int) value;
			return (value < returnValue) ? returnValue - 1 : returnValue;
		}

		#endregion

		#region Math

		/// <summary>
		/// Evaluates a raising f(x) = 2^(3*x) where x is a value between 0 and 1
		/// Used for some basic physics calculations
		/// </summary>
		/// <returns>value between 1 and 8</returns>
		/// <param name="percentageValue">a value between 0 and 1</param>
		public static double EvaluateNaturalLogGraph(float percentageValue)
		{
			// Computed in float and then widened: 0 gives 1, 0.5 gives about 2.83, and 1 gives 8.
			return Mathf.Pow(2.0f, percentageValue * 3);
		}

		/// <summary>
		/// Round the specified value to the nearest number provided (roundFactor)
		/// </summary>
		/// <returns>The nearest roundFactor.</returns>
		/// <param name="input">the value to be rounder</param>
		/// <param name="roundFactor">The nearest value to round to</param>
		public static float RoundToValue(float input, float roundFactor)
		{
			// Exactly half rounds up: 7 with factor 5 has remainder 2 and gives 5, while 7.5 gives
			// 10. For negative input the remainder is negative and always below half, so -8 gives
			// -5.
			if ((input % roundFactor) < (roundFactor/2))
			{
				return input - (input % roundFactor);
			}
			else
			{
				return input - (input % roundFactor) + roundFactor;
			}
		}

		public static float Max(float[] values, int startingIndex)
		{
			// startingIndex must fall inside the array, or an IndexOutOfRangeException is thrown;
			// earlier elements are ignored.
			float returnValue = values[startingIndex];
			for (int i = startingIndex; i < values.Length; i++)
			{
				if (values[i] > returnValue)
					returnValue = values[i];
			}
			return returnValue;
		}

		/// <summary>
		/// Add 360 to any value less than 0
		/// Useful to normalise angles so they are between 0 and 360
		/// </summary>
		/// <returns>a Vector3 with fixed angles</returns>
		/// <param name="eulerInput">a vector of euler angles</param>
		public static Vector3 FixRotations(Vector3 eulerInput)
		{
			// Only one 360 is added, so inputs from -360 up map into 0..360 but -400 becomes -40;
			// values above 360 are left alone.
			if (eulerInput.x < 0)
				eulerInput.x = 360 + eulerInput.x;
			if (eulerInput.y < 0)
				eulerInput.y = 360 + eulerInput.y;
			if (eulerInput.z < 0)
				eulerInput.z = 360 + eulerInput.z;
			return eulerInput;
		}		

		/// <summary>
		/// Find the point between two points.
		/// </summary>
		/// <returns>a point between two given points</returns>
		/// <param name="startPoint">the point to start looking from</param>
		/// <param name="endPoint">the point to stop looking from</param>
		public static Vector3 PointBetween(Vector3 startPoint, Vector3 endPoint)
		{
			return PointBetween(startPoint, endPoint, 0.5f);
		}
		
		
		/// <summary>
		/// Find the point between two points.
		/// </summary>
		/// <returns>a point between two given points</returns>
		/// <param name="startPoint">the point in the first dimension (can be 2 or 3)</param>
		/// <param name="endPoint">the point in the second dimension (can be 2 or 3)</param>
		/// <param name="percentage">dictates the distance between the two points, 0.5f would indicate the middle point</param>
		public static Vector3 PointBetween(Vector3 startPoint, Vector3 endPoint, float percentage)
		{
			// percentage is not clamped, so 2 gives a point a full span past endPoint.
			return startPoint + (endPoint - startPoint) * percentage;
		}

		#endregion

		#region Random Functions
		public static bool RandomBool()
		{
			// Random.value can return both 0 and 1, and anything below 0.5 counts as true.
			return (UnityEngine.Random.value < 0.5) ? true : false;
		}
		
		public static int RandomFromList(int[] chances)
		{
			int totalSum = 0;
			for (int i = 0; i < chances.Length; i++)
			{
				totalSum += chances[i];
			}

			// The integer Range excludes its maximum, so the roll is 0..total-1 and each index
			// wins with probability weight over total. Weights {1,3} send roll 0 to index 0 and
			// rolls 1 to 3 to index 1. Zero weights are never picked, and an all-zero list returns
			// 0.
			totalSum = UnityEngine.Random.Range(0, totalSum);
			for (int i = 0; i < chances.Length; i++)
			{
				if (totalSum < chances[i])
				{
					return i;
				}
				totalSum -= chances[i];
			}
			return 0;
		}

		public static int RandomFromList(float[] chances)
		{
			float totalSum = 0;
			for (int i = 0; i < chances.Length; i++)
			{
				totalSum += chances[i];
			}
			
			// The float Range includes its maximum, so a roll equal to the total passes every slot
			// and falls through to index 0.
			totalSum = UnityEngine.Random.Range(0, totalSum);
			for (int i = 0; i < chances.Length; i++)
			{
				if (totalSum < chances[i])
				{
					return i;
				}
				totalSum -= chances[i];
			}
			return 0;
		}

		#endregion

		#region Sorting

		public static GameObject[] SortAlphabetically(GameObject[] input)
		{
			return SortAlphabetically(input, true);
		}

		public static GameObject[] SortAlphabetically(GameObject[] input, bool sortAscending)
		{
			string[] sortedNames = new string[input.Length];
			GameObject[] returnValue = new GameObject[input.Length];

			for (int i = 0; i < input.Length; i++)
			{
				sortedNames[i] = input[i].name;
			}
			
			System.Array.Sort(sortedNames);

			if (!sortAscending)
				System.Array.Reverse(sortedNames);

			for (int i = 0; i < input.Length; i++)
			{
				for (int j = 0; j < input.Length; j++)
				{
					// As in Framework, duplicate names take the matching objects in turn.
					if (sortedNames[i].Equals(input[j].name) && System.Array.IndexOf(returnValue, input[j]) < 0)
					{
						returnValue[i] = input[j];
						break;
					}
				}
			}
			return returnValue;
		}
		#endregion

		#region Angles

		public static Quaternion RotationBetween(Quaternion startingRotation, Quaternion target)
		{
			// For a unit quaternion the conjugate is its inverse, so the result r satisfies
			// startingRotation * r == target, which is the rotation from start to target in
			// start's local frame.
			Quaternion inverse = new Quaternion();
			inverse.w = startingRotation.w;
			inverse.x = -startingRotation.x;
			inverse.y = -startingRotation.y;
			inverse.z = -startingRotation.z;
			return inverse * target;
		}

		#endregion

		#region Interpolation

		public static Vector3 Lerp(Vector3 startPoint, Vector3 endPoint, float percentage)
		{
			return startPoint + (endPoint - startPoint) * percentage;
		}

		public static float Lerp(float min, float max, float percentageBetween)
		{
			// The absolute value times direction equals max minus min, so this is min + (max -
			// min) * t with no clamp: 10 to 4 at 0.5 gives 7.
			float direction = (min - max) > 0 ? -1 : 1;
			return min + Mathf.Abs(min - max) * percentageBetween * direction;
		}

		public static double Lerp(double min, double max, double percentageBetween)
		{
			double direction = (min - max) > 0 ? -1 : 1;
			// A negative percentage flips the direction back, so it acts like its absolute value:
			// 0 to 10 at -0.5 gives 5, where the float overload gives -5.
			if (percentageBetween < 0)
				direction *= -1;
			double deltaValue = (min - max);
			if (deltaValue < 0)
				deltaValue *= -1;

			return min + deltaValue * percentageBetween * direction;
		}

		public static Color Lerp(Color min, Color max, float percentageBetween)
		{
			// Every channel, alpha included, uses the float Lerp, so percentages outside 0..1 can
			// leave the 0..1 color range.
			return new Color(Lerp(min.r, max.r, percentageBetween), Lerp(min.g, max.g, percentageBetween), 
			                 Lerp(min.b, max.b, percentageBetween), Lerp(min.a, max.a, percentageBetween));
		}

		#endregion

		public static float Deviate(float baseValue, float deviation)
		{
			// The float Range includes both ends, giving a value within deviation of baseValue in
			// either direction.
			return UnityEngine.Random.Range(baseValue - deviation, baseValue + deviation);
		}

		/// <summary>
		/// Calculates the signed accurate angle between two rays, using a given normal
		/// </summary>
		/// <param name="v1">the first ray</param>
		/// <param name="v2">the second ray</param>
		/// <param name="normal">the reference normal</param>
		/// <returns>the signed angle</returns>
		public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 normal)
		{
			// Ref: http://forum.unity3d.com/threads/58117-Calculation-of-signed-angle-between-two-Vector3-vectors?p=840503#post840503
			return Mathf.Atan2(Vector3.Dot(normal, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
		}
	
		public static bool PercentageChance(float percentage)
		{
			// percentage is a fraction, not 0..100: 0.25 is true about a quarter of the time, and
			// 1 or more is nearly always true.
			return (UnityEngine.Random.value < percentage);
		}






		//This is (currently) mainly for basic physics, deflecting projectiles and shit like that.
		static public float calculateRotation(Vector3 direction)
		{
			direction.Normalize();
			float rotationValue;
			// Acos of the dot with +Z gives 0..180 degrees, and mirroring for negative x extends
			// it to 0..360 measured from +Z toward +X: (1,0,0) gives 90 and (-1,0,0) gives 270. A
			// zero vector gives 90.
			rotationValue = Mathf.Rad2Deg * Mathf.Acos(Vector3.Dot(new Vector3(0f, 0f, 1f), direction));
			if (direction.x < 0) 
			{
				rotationValue = 360 - rotationValue;
			}
			
			return rotationValue;
		}

		static public float calculateRotation(Vector2 direction)
		{
			direction.Normalize();
			// The result is in radians, 0..pi, with no sign: (0,1) and (0,-1) both give pi/2.
			return Mathf.Acos(Vector2.Dot(new Vector2(1, 0), direction));
		}
		
		static public float calculateRotation(Vector2 pos1, Vector2 pos2)
		{
			pos1.Normalize();
			pos2.Normalize();
			
			// Unsigned angle in radians between the two normalized directions, from 0 to pi.
			return Mathf.Acos(Vector2.Dot(pos1, pos2));
		}
		
		
		/// <summary>
		/// Returns the vector on the ring (defined by a radius and a point)
		/// Used for a wide variety of purposes.
		/// </summary>
		/// <returns>The position on circle.</returns>
		/// <param name="centerPoint">Center point.</param>
		/// <param name="radius">Radius.</param>
		/// <param name="angleDeg">Angle deg.</param>
		static public Vector3 GetPositionOnCircle(Vector3 centerPoint, float radius, float angleDeg)
		{
			// Angle 0 points along +Y and grows toward +X in the XY plane, with z copied from the
			// center: radius 2 at 90 degrees gives the center plus (2,0).
			Vector3 returnVector = Vector3.zero;
			
			//Cartesian co-ordinates for the point on a circle
			returnVector.x = centerPoint.x + radius * Mathf.Sin(Mathf.Deg2Rad * angleDeg);
			returnVector.y = centerPoint.y + radius * Mathf.Cos(Mathf.Deg2Rad * angleDeg);
			returnVector.z = centerPoint.z;
			return returnVector;

		}

		
		//This calculates the perpendicular, using a right-hand-rule cross product.
		//it uses the Z axis as it's plane, so it only works in 2D Space.
		static public Vector2 calculatePerpendicular(Vector2 direction)
		{
			// Crossing (x,y,0) with (0,0,-1) yields (-y,x,0), a quarter turn counterclockwise that
			// keeps length: (1,0) becomes (0,1).
			Vector3 normalDirection = Vector3.Cross(new Vector3(direction.x, direction.y, 0), 
			                                        new Vector3(0, 0, -1));
			return new Vector2(normalDirection.x, normalDirection.y);
		}
		

	
		
		/// <summary>
		/// Computes Elasticity times (v - 2(v·n)n), which mirrors v across the surface when
		/// CollisionNormal has unit length: v of (1,-1,0) off a floor normal of (0,1,0) with
		/// elasticity 1 gives (1,1,0). Elasticity scales both the bounce and the sliding part.
		/// </summary>
		public static Vector3 CalculateDeflection(Vector3 CurrentVelocity, float Elasticity, Vector3 CollisionNormal)
		{
			//Calculates the reflected vector.
			//CollisionNormal can also be calculated using the ContactPoint[]; The MSDN has an example of this.
			//http://en.wikipedia.org/wiki/Reflection_%28physics%29 has an excellet description of how this 
			//physics calculation works.
			Vector3 reflectedVelocity = Elasticity * (((-2 * Vector3.Dot(CurrentVelocity, CollisionNormal)) * 
			                                          CollisionNormal) + CurrentVelocity);
			
			//return the reflected Vector3 (For the RIGHT trajectory, it is flipped in the X axis).
			return reflectedVelocity;
		}
		
		public static float Percentage(float value, float maxValue)
		{
			// There is no clamp or zero check; a maxValue of 0 gives infinity or NaN.
			return value / maxValue;
		}

		public static float GetOrientation(Vector3 position, Vector3 positionPlusForward)
		{
			float deltaX = positionPlusForward.x - position.x;
			float deltaZ = positionPlusForward.z - position.z;
			// Y is ignored; the result is in radians, -pi..pi, with 0 along +X and pi/2 along +Z.
			return Mathf.Atan2 (deltaZ, deltaX);
		}
		
		public static float TurnToFace(Vector3 position, Vector3 faceThis, float currentAngle, float turnSpeed)
		{
			float angleToFace = GetOrientation (position, faceThis);
			// Wrapping the difference picks the shorter turn: from -3 toward 3 radians, the raw 6
			// wraps to about -0.28, so it turns negative across the seam.
			float rotation = WrapAngle (angleToFace - currentAngle);
			
			//this is so the rotation doesn't exceed our turnSpeed limit
			rotation = Mathf.Clamp (rotation, -turnSpeed, turnSpeed);
			
			// turnSpeed is the most this call may turn, in radians.
			return WrapAngle (currentAngle + rotation);
		}
		

		

		
		public static float CalculateSpeedForTTFOT(Vector3 position, Vector3 faceThis, float currentAngle, float maxTime)
		{
			float angleToFace = GetOrientation (position, faceThis);
			float rotation = angleToFace - currentAngle;
			// The difference is wrapped before it is divided, so the rate takes the shorter turn; a
			// maxTime of zero divides by zero.
			return WrapAngle (rotation) / maxTime;
		}
		
		public static float TurnToFaceOverTime(float currentAngle, float speedValue, float deltaTime)
		{
			// Applies a rate such as the one from CalculateSpeedForTTFOT, scaled by deltaTime, and
			// then wraps the heading.
			return WrapAngle (currentAngle + speedValue * deltaTime);
		}
		
		public static float WrapAngle(float radians)
		{
			// The result lies in -pi..pi, reached one full turn at a time: 4 becomes about -2.28.
			while (radians < - Mathf.PI) 
			{
				radians += Mathf.PI*2;
			}
			
			while (radians > Mathf.PI) 
			{
				radians -= Mathf.PI*2;
			}
			
			return radians;
		}
		
		public static int SizeOfInt(int value)
		{
			short digits = 1;
			// Counts the digits, one per power of ten that value reaches: 42 reaches 10 but not 100,
			// giving 2, and zero and negatives give 1. A double holds every int and power of ten
			// exactly, where a float rounds 99,999,999 up to 100,000,000.
			for (short radix = 10; value >= System.Math.Pow(radix, digits); digits++)
			{
			}
			return digits;
		}

		//use for changing mouse/touchpoint values to Shader Uv Coordinates for post processing (e.g. vignettes)
		public static Vector2 ConvertForShaders(Vector2 position, int screenWidth, int screenHeight)
		{
			// Dividing by the screen size maps on-screen points into 0..1 with the same origin as
			// the input.
			return new Vector2(Percentage(position.x, screenWidth),  Percentage(position.y, screenHeight));
		}

		public static float SinWave(float amplitude, float time, int cycles)
		{
			// Over time 0..1 this completes cycles full periods: amplitude 2, one cycle and time
			// 0.25 give 2.
			return amplitude * (Mathf.Sin (2 * Mathf.PI * time * cycles));
		}

		//Taking time as an argument means that different objects could be on a different part of the circle,
		//and you could use a vehicle's distance travelled as the time argument to make it follow a path
		public static Vector2 MoveInCircle(float time)
		{
			// A point on the unit circle with time as the angle in radians, repeating every 2 pi.
			return new Vector2(Mathf.Cos (time), Mathf.Sin (time));
		}
		
		
		//If an object has left the bounds of a game area (required after it's collider box is inside or outside
		//Given boundaries. This may not be fast.
		public static bool OutsideBounds(Vector3 position, Vector3 minPoint, Vector3 maxPoint)
		{
			// True when the position is outside on any axis: (5,0,0) with bounds -1..1 gives true.
			if ((position.x < minPoint.x || position.x > maxPoint.x) || (position.y < minPoint.y || 
			    position.y > maxPoint.y) || (position.z < minPoint.z || position.z > maxPoint.z)) 
			{
				return true;
			}
			else 
			{
				return false;
			}
		}
		
		public static bool OutsideBounds(Vector2 position, Vector2 minPoint, Vector2 maxPoint)
		{
			// Same rule in 2D: x or y out of range.
			if ((position.x < minPoint.x || position.x > maxPoint.x) || (position.y < minPoint.y || 
			    position.y > maxPoint.y)) 
			{
				return true;
			}
			else 
			{
				return false;
			}
		}
	
		public static void RemoveFromArray<T>(int index, ref T[] array)
		{
		
			List<T> list = new List<T>();
			
			list.AddRange(array);
			
			// RemoveAt throws ArgumentOutOfRangeException for a bad index, unlike the Framework
			// version, which just copies.
			list.RemoveAt(index);
			
			array = list.ToArray();
		}

		public static Vector3 ConvertBetweenCameras(Vector3 firstObjectPosition, Camera relativeCamera, Camera targetCamera)
		{
			// The viewport point keeps z as the distance from the first camera, so the target
			// camera places the point at the same screen fraction and the same depth.
			firstObjectPosition = relativeCamera.WorldToViewportPoint(firstObjectPosition);
			return targetCamera.ViewportToWorldPoint(firstObjectPosition);
		}
		
		public static Vector3 ConvertInputTo2DWorld(Camera camera, Vector3 position)
		{
			// Assigning to a Vector2 drops z; the zero-length ray then hits only a 2D collider
			// overlapping that point.
			Vector2 worldPoint = camera.ScreenToWorldPoint(position);
			RaycastHit2D hit = Physics2D.Raycast(new Vector2(worldPoint.x, worldPoint.y), Vector2.zero, 0.0f);
			// A miss returns Vector3.zero, which a caller cannot tell apart from a hit at the
			// origin.
			return (hit) ? new Vector3(hit.point.x, hit.point.y, 0) : Vector3.zero;
		}
		
		public static Vector3 ConvertInputToWorld(Vector3 startPoint)
		{
			// Camera.main is the first enabled camera tagged MainCamera, or null if there is none.
			return ConvertInputToWorld(Camera.main, startPoint);
		}
		
		public static Vector3 ConvertInputToWorld(Camera camera, Vector3 startPoint)
		{
			Ray ray = camera.ScreenPointToRay(startPoint);
			RaycastHit raycastHit;
			if (Physics.Raycast(ray, out raycastHit, 1000, 1 << LayerMask.NameToLayer("Ground")))
			{
				// Origin plus direction times distance is the hit point along the ray, within 1000
				// units and on the Ground layer only.
				return ray.origin + ray.direction * raycastHit.distance;
			}
			else
			{
				return Vector3.zero;
			}
		}
		
		//for projecting an input on to a given plane using a 3D raycast
		public static Vector3 ProjectInputToGivenZ(Camera camera, Vector3 inputPoint, float yValue)
		{
			Ray ray = camera.ScreenPointToRay(inputPoint);
			RaycastHit raycastHit;
			
			if (Physics.Raycast(ray, out raycastHit, 500, 1 << LayerMask.NameToLayer("Ground")))
			{
				// The second cast overwrites raycastHit, so the transform and its y are saved
				// first; the ground is moved to yValue for the re-cast and then restored.
				Transform groundTransform = raycastHit.collider.transform;
				float previousY = raycastHit.collider.transform.position.y;
				raycastHit.collider.transform.position = new Vector3(raycastHit.collider.transform.position.x,
				                                                     yValue,
				                                                     raycastHit.collider.transform.position.z);
				bool raycastResult = Physics.Raycast(ray, out raycastHit, 500, 1 << LayerMask.NameToLayer("Ground"));
				// Restored before the result is read, so the ground is back in place whether or
				// not the second cast hit.
				groundTransform.position = new Vector3(groundTransform.position.x,
				                                       previousY,
				                                       groundTransform.position.z);
				
				if (raycastResult)
				{
					return ray.origin + ray.direction * raycastHit.distance;
				}
			}
			return Vector3.zero;
		}

        public static Vector2 FindLineIntersection(Vector2 start1, Vector2 end1, Vector2 start2, Vector2 end2)
        {
            // Each line is put in the form A x + B y = C and solved by Cramer's rule for infinite
            // lines, not segments: (0,0)-(2,2) and (0,2)-(2,0) give a determinant of -8 and meet
            // at (1,1).
            float a1 = end1.y - start1.y;
            float b1 = start1.x - end1.x;
            float c1 = a1 * start1.x + b1 * start1.y;

            float a2 = end2.y - start2.y;
            float b2 = start2.x - end2.x;
            float c2 = a2 * start2.x + b2 * start2.y;

            float determinant = (a1 * b2) - (a2 * b1);
            // Parallel or coincident lines give a zero determinant and return (0,0), the same as a
            // real crossing at the origin.
            if (determinant == 0) 
                return new Vector2(0,0);
            else
            {
                return new Vector2((b2 * c1 - b1 * c2) / determinant,
                    (a1 * c2 - a2 * c1) / determinant);
            }
        }
	}
}
