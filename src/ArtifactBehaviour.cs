/*
 * SetArtifact must be called before enabling, because subclasses read m_pArtifact there.
 */
using UnityEngine;

public class ArtifactBehaviour
{
	protected Artifact m_pArtifact;
	
	public ArtifactBehaviour()
	{
		
	}
	
	public void SetArtifact(Artifact pArtifact)
	{
		m_pArtifact = pArtifact;
	}
	
	public virtual void EnableArtifactBehaviour()
	{}
	
	public virtual void DisableArtifactBehaviour()
	{}
}
