/*
 * Shows icons one at a time in a row. Each DisplayIcons call reveals the next icon, either reusing
 * a hidden pooled one or instantiating the prefab, and it fires allFinishedMethod once every slot
 * up to maxCount is active. Reset hides the whole pool so the row restarts from the first
 * position.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZalmeRa
{
	public class IconList : MonoBehaviour
	{
		public TransitionalObject prefab;
		public Transform secondIconPosition;
		public MessageSender allFinishedMethod;
		public MessageSender finishIndividualMethod;
		
		private List<TransitionalObject> pool = new List<TransitionalObject>();
		private Vector3 difference;
		private int maxCount;
		
		void Start()
		{
			// The gap between this transform and secondIconPosition sets the spacing for every
			// icon.
			difference = secondIconPosition.position - transform.position;
		}
		
		public void Reset()
		{
			for (int i = 0; i < pool.Count; i++)
			{
				pool[i].gameObject.SetActive(false);
			}
		}
		
		public void DisplayIcons(int count)
		{
			maxCount = count;
			Spawn();
		}
		
		private void Spawn()
		{
			for (int i = 0; i < pool.Count && i < maxCount; i++)
			{
				// Hidden icons within maxCount are shown again in pool order.
				if (!pool[i].gameObject.activeSelf)
				{
					pool[i].gameObject.SetActive(true);
					pool[i].transform.position = CalculatePosition(i);
					pool[i].TriggerTransition();
					if (finishIndividualMethod != null)
					{
						finishIndividualMethod.SendMessage();
					}
					return;
				}
			}
			
			if (pool.Count >= maxCount)
			{
				if (allFinishedMethod != null)
				{
					allFinishedMethod.SendMessage();
				}
				return;
			}
			
			// The prefab's object must carry a TransitionalObject, since the pool stores the
			// component fetched here.
			GameObject go = Instantiate(prefab.gameObject, CalculatePosition(pool.Count), Quaternion.identity);
			go.transform.parent = transform;
			pool.Add(go.GetComponent<TransitionalObject>());
			pool[pool.Count - 1].TriggerTransition();
			if (finishIndividualMethod != null)
			{
				finishIndividualMethod.SendMessage();
			}
		}
		
		private Vector3 CalculatePosition(int index)
		{
			// Index 2 with a gap of (1,0,0) places the icon two units along x from this transform.
			return transform.position + (difference * index);
		}
	}
}
