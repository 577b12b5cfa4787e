/*
 * Static helpers for sorting by name, moving a skinned mesh onto another skeleton, renamed
 * cloning, range and facing tests, and target choice. GetNearestVisibleTarget filters candidates
 * through IsVisible, which reads each character's ID eye. It then picks one at random or asks
 * GetNearestObject for the closest.
 */
using System;
using Boo.Lang;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

public static class Utility
{
	/// <summary>
	/// Exchange sort in place, ascending by string.Compare on names; every entry must be non-null.
	/// </summary>
	public static void SortArray(Transform[] goArray)
	{
		int first;
		int next;
		Transform taskTemp = null;
		for (first = 0; first < goArray.Length; first++)
		{
			for (next = first + 1; next < goArray.Length; next++)
			{
				if (string.Compare(goArray[first].name, goArray[next].name) > 0)
				{
					taskTemp = goArray[first];
					goArray[first] = goArray[next];
					goArray[next] = taskTemp;
				}
			}
		}
	}

	/// <summary>
	/// Rebinds each bone of original's SkinnedMeshRenderer to the first same-named transform under
	/// target, target included, then destroys original's first child without a SkinnedMeshRenderer.
	/// Unmatched bones become null.
	/// </summary>
	public static void MountClothing(Transform original, Transform target)
	{
		UnityScript.Lang.Array bodyMaskBones = (UnityScript.Lang.Array) target.GetComponentsInChildren(typeof(Transform));
		SkinnedMeshRenderer r = (SkinnedMeshRenderer) original.GetComponent(typeof(SkinnedMeshRenderer));
		Transform[] bones = new Transform[r.bones.Length];
		Transform temp = null;
		int i;
		for (i = 0; i < bones.Length; i++)
		{
			IEnumerator boneEnumerator = UnityRuntimeServices.GetEnumerator(bodyMaskBones);
			while (boneEnumerator.MoveNext())
			{
				object currentBone = boneEnumerator.Current;
				if (!(currentBone is Transform))
				{
					currentBone = RuntimeServices.Coerce(currentBone, typeof(Transform));
				}
				temp = (Transform) currentBone;
				if (r.bones[i] && r.bones[i].name == temp.name)
				{
					bones[i] = temp;
					UnityRuntimeServices.Update(boneEnumerator, temp);
					// The root bone is swapped only when it is itself one of the matched bones;
					// reading rootBone.name requires rootBone to be set.
					if (temp.name == r.rootBone.name)
					{
						r.rootBone = temp;
						UnityRuntimeServices.Update(boneEnumerator, temp);
					}
					break;
				}
			}
		}
		r.bones = bones;
		Transform clothTemp = null;
		IEnumerator childEnumerator = UnityRuntimeServices.GetEnumerator(original);
		while (childEnumerator.MoveNext())
		{
			object currentChild = childEnumerator.Current;
			if (!(currentChild is Transform))
			{
				currentChild = RuntimeServices.Coerce(currentChild, typeof(Transform));
			}
			temp = (Transform) currentChild;
			if (!((SkinnedMeshRenderer) temp.GetComponent(typeof(SkinnedMeshRenderer))))
			{
				clothTemp = temp;
				UnityRuntimeServices.Update(childEnumerator, temp);
				break;
			}
		}
		if (clothTemp)
		{
			UnityEngine.Object.Destroy(clothTemp.gameObject);
		}
	}

	/// <summary>
	/// Creates a rename instance of an object
	/// </summary>
	public static Transform Instantiate(Transform obj)
	{
		// Unity suffixes clone names, so the source name is copied back; the "Insta" tag must
		// exist in the project's tag list or assigning it throws.
		if (obj)
		{
			string objName = obj.name;
			obj = UnityEngine.Object.Instantiate(obj, Vector3.zero, Quaternion.identity);
			obj.name = objName;
			obj.tag = "Insta";
			return obj;
		}
		return null;
	}

	public static bool IsInRange(Vector3 from, Vector3 to, float range)
	{
		// Strict: a distance exactly equal to range counts as out of range.
		return !(Vector3.Distance(from, to) >= range);
	}

	public static bool IsLookingAtTarget(Transform origin, Transform target, float _angle)
	{
		if (!target)
		{
			return false;
		}
		Vector3 dirToTarget = target.position - origin.position;
		Vector3 forwardDir = origin.forward;
		// Vector3.Angle lies in 0 to 180, so an _angle of 90 accepts targets strictly in front.
		if (Vector3.Angle(dirToTarget, forwardDir) < _angle)
		{
			return true;
		}
		return false;
	}

	public static Transform GetNearestVisibleTarget(Transform[] @object, Transform origin)
	{
		UnityScript.Lang.Array arr = new UnityScript.Lang.Array();
		Transform[] candidates = @object;
		int count = candidates.Length;
		for (int i = 0; i < count; i++)
		{
			// Null, destroyed and "D"-tagged entries are dropped; IsVisible needs an ID component
			// on each candidate and on origin.
			if (candidates[i] && candidates[i].tag != "D" && (Utility.IsVisible(origin, candidates[i])))
			{
				arr.Push(candidates[i]);
			}
		}
		if (arr.length > 0)
		{
			Transform nearestObject;
			// The float Random.Range includes both ends, so about 30% of calls return a random
			// visible candidate instead of the nearest; the int overload excludes arr.length,
			// keeping the index in bounds.
			if (UnityEngine.Random.Range((float) 0, (float) 1) >= 0.7f)
			{
				object picked = arr[UnityEngine.Random.Range(0, arr.length)];
				if (!(picked is Transform))
				{
					picked = RuntimeServices.Coerce(picked, typeof(Transform));
				}
				nearestObject = (Transform) picked;
			}
			else
			{
				nearestObject = Utility.GetNearestObject(arr, origin);
			}
			return nearestObject;
		}
		return null;
	}

	public static bool IsVisible(Transform origin, Transform target)
	{
		int mask = 0x200;
		int ignoreMask = 0x800;
		int ignoreMask1 = 4;
		int ignoreMask2 = 0x10000;
		int ignoreMask3 = 0x20000;
		// Ors the five layer bits and inverts them, so the linecast hits every layer except those.
		mask = ~(mask | ignoreMask | ignoreMask1 | ignoreMask2 | ignoreMask3);
		ID targetId = (ID) target.GetComponent(typeof(ID));
		RaycastHit wall;
		Vector3 targetPos = targetId.eye.position;
		Vector3 myPos = ((ID) origin.GetComponent(typeof(ID))).eye.position;
		if (!Physics.Linecast(myPos, targetPos, out wall, mask))
		{
			float distToTarget = Vector3.Distance(targetPos, myPos);
			float score;
			float angle = Vector3.Angle(((ID) origin.GetComponent(typeof(ID))).eye.forward, target.position - origin.position) * 1f;
			if (!(angle < (float) 110))
			{
				angle = 150;
			}
			else
			{
				angle *= 0.1f;
			}
			// Angles under 110 degrees add a tenth of themselves, wider ones a flat 150. At 100
			// units with camouflageScore 20 and angle 30, score is 85+20+3=108, visible; at 160
			// units it is 217.6+23=240.6, hidden.
			score = distToTarget * distToTarget * 0.0085f + targetId.camouflageScore + angle;
			if ((bool) Global.code.atNight && (bool) ((Character) origin.GetComponent(typeof(Character))).squad.nv)
			{
				score *= 0.5f;
			}
			// The night and close-range factors stack, so a close target at night keeps 0.15 of
			// its score.
			if (distToTarget < (float) 15)
			{
				score *= 0.3f;
			}
			if (score < 220)
			{
				// Blue marks a seen target, yellow one in sight but scored out, red where a wall
				// blocked the line.
				Debug.DrawLine(myPos, targetPos, Color.blue, (float) 1);
				return true;
			}
			Debug.DrawLine(myPos, targetPos, Color.yellow, (float) 1);
			return false;
		}
		Debug.DrawLine(myPos, wall.point, Color.red, (float) 1);
		return false;
	}

	/// <summary>
	/// Compares squared distances and skips null, destroyed and "D"-tagged entries and origin
	/// itself. The first of equal distances is kept, and null is returned when nothing qualifies.
	/// </summary>
	public static Transform GetNearestObject(UnityScript.Lang.Array @object, Transform origin)
	{
		float dist = float.PositiveInfinity;
		Transform nearestObject = null;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(@object);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is Transform))
			{
				current = RuntimeServices.Coerce(current, typeof(Transform));
			}
			Transform n = (Transform) current;
			if (n && n.tag != "D")
			{
				Vector3 nPos = n.position;
				UnityRuntimeServices.Update(enumerator, n);
				float d = (nPos - origin.position).sqrMagnitude;
				if (!(d >= dist))
				{
					if (n != origin)
					{
						nearestObject = n;
						UnityRuntimeServices.Update(enumerator, n);
						dist = d;
					}
				}
			}
		}
		return !(nearestObject != null) ? null : nearestObject;
	}

	/// <summary>
	/// Null entries throw.
	/// </summary>
	public static Transform GetFarestObject(UnityScript.Lang.Array @object, Transform origin)
	{
		// Starting from zero with a strict test means an entry at origin's exact position is never
		// chosen; unlike GetNearestObject, nothing is filtered by tag.
		float dist = 0;
		Transform farestObject = null;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(@object);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is Transform))
			{
				current = RuntimeServices.Coerce(current, typeof(Transform));
			}
			Transform n = (Transform) current;
			Vector3 nPos = n.position;
			UnityRuntimeServices.Update(enumerator, n);
			float d = (nPos - origin.position).sqrMagnitude;
			if (!(d <= dist))
			{
				if (n != origin)
				{
					farestObject = n;
					UnityRuntimeServices.Update(enumerator, n);
					dist = d;
				}
			}
		}
		return !(farestObject != null) ? null : farestObject;
	}
}
