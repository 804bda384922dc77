/*
 * Writes one name into every label in nameLabels at once.
 */
using UnityEngine;

public class ToggleName : MonoBehaviour 
{
	public UILabel[] nameLabels;

	public void setName( string name )
	{

		for(int i=0;i<nameLabels.Length;i++)
		{
			nameLabels[i].text = name;
		}
	}


}
