/*
 * mParticle switches the loop flag of every listed particle system together. AnimParam snapshots
 * one Animator parameter's value when it is constructed.
 */
using UnityEngine;

public class mParticle : MonoBehaviour
{
	public ParticleSystem[] loopParticles;
	public void setLoopParticle( bool value )
	{
		for(int i=0;i<loopParticles.Length;i++)
		{
			loopParticles[i].loop = value;
		}

	}
}


/// <summary>
/// Animator 내부의 파라미터 변동 사항을 저장하는 Class
/// </summary>
public class AnimParam
{
	public AnimatorControllerParameterType type;
	public string paramName;
	object data;
	
	public AnimParam( Animator anim, string paramName, AnimatorControllerParameterType type )
	{
		this.type = type;
		this.paramName = paramName;

		// Trigger parameters match no case, so data stays null for them.
		switch(type)
		{
		case AnimatorControllerParameterType.Int:
			data = anim.GetInteger(paramName);
			break;
		case AnimatorControllerParameterType.Float:
			data = anim.GetFloat(paramName);
			break;
		case AnimatorControllerParameterType.Bool:
			data = anim.GetBool(paramName);
			break;
		}
	}
	
	/// <summary>
	/// Returns the boxed value read in the constructor; later Animator changes are not reflected.
	/// </summary>
	public object getData()
	{
		return data;
	}
}
