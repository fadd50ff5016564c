/*
 * Keeps each opponent description lined up horizontally with its avatar and shows it only while it
 * is near the panel's center. Descriptions and avatars are paired by index in child order, so the
 * avatar list must be at least as long as the description list. Missing panels disable the
 * component in Awake, which stops Update.
 */
using System.Collections.Generic;
using UnityEngine;


public class OpponentDescriptionOrganizer : MonoBehaviour
{	
	public UIPanel avatarPanel;
	public UIPanel descriptionPanel;
	
	public float visibilityDistance;	
	
	
	private List<Transform> _avatarNodes;
	private List<Transform> _descriptionNodes;
	
		
	private void Awake()
	{
		if (avatarPanel == null || descriptionPanel == null)
		{
			enabled = false;
			return;
		}
		
		_avatarNodes = GetAvatars(avatarPanel);
		_descriptionNodes = GetDescriptions(descriptionPanel);
	}
	
	
	private void Update()
	{
		for (int i = 0; i < _descriptionNodes.Count; i++)
		{
			Transform descriptionNode = _descriptionNodes[i];
			
			// Example: an avatar at x 300 in a panel at x -250 gives xOffset 50; with the
			// description panel at x 0 the distance is 50, which is visible if visibilityDistance
			// exceeds 50.
			float xOffset = _avatarNodes[i].localPosition.x + avatarPanel.cachedTransform.localPosition.x;
			float xDistance = Mathf.Abs(descriptionPanel.transform.localPosition.x + xOffset);			
			AlphaPanel descriptionAP = descriptionNode.GetComponent<AlphaPanel>();
			bool isVisible = xDistance < visibilityDistance;
			descriptionAP.SetVisible(isVisible);
			
			Collider[] colliders = descriptionAP.GetComponentsInChildren<Collider>();
			for (int j = 0; j < colliders.Length; j++)
			{
				// Hidden descriptions stop receiving input.
				colliders[j].enabled = isVisible;
			}
			
			descriptionNode.transform.localPosition = new Vector3(xOffset, descriptionNode.transform.localPosition.y, 0f);
		}
	}
	
	
	private List<Transform> GetDescriptions(UIPanel panel)
	{
		AlphaPanel[] alphaPanels = panel.GetComponentsInChildren<AlphaPanel>();
		List<Transform> descriptions = new List<Transform>();
		for (int i = 0; i < alphaPanels.Length; i++)
		{
			descriptions.Add(alphaPanels[i].transform);			
			// Zeroes the description's own box collider; its child colliders are toggled in
			// Update.
			alphaPanels[i].GetComponent<BoxCollider>().size = new Vector3();
		}
		
		return descriptions;
	}
	
	
	private List<Transform> GetAvatars(UIPanel panel)
	{
		OpponentTeamItem[] opponentItems = panel.GetComponentsInChildren<OpponentTeamItem>();
		List<Transform> avatars = new List<Transform>();
		for (int i = 0; i < opponentItems.Length; i++)
		{
			avatars.Add(opponentItems[i].transform);
		}
			
		return avatars;
	}
}
