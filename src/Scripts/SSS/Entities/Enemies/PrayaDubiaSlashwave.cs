using UnityEngine;

// Praya Dubia's slash: a wave sent flying along its slash
public class PrayaDubiaSlashwave : ProjectileEntity
{
	public bool repeat;
	public bool deflected;

	public void Init(Vector3 forward, bool repeat, bool deflected, Vector3 velocity)
	{
		this.repeat = repeat;
		this.deflected = deflected;
		enabled = true;
		Facing = forward;
		body.velocity = velocity;
		startingPosition = transform.position;
		timeLaunched = Time.fixedTime;
	}
}
