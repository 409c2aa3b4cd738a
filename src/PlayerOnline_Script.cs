using UnityEngine;

/// <summary>
/// Shows what the owner of a player that is not mine does: it follows the position and rotation that
/// arrive for it, smoothly, and plays running or rest by how it moves.
/// </summary>
public class PlayerOnline_Script : Photon.MonoBehaviour {

	Vector3 correctPlayerPos;
	Quaternion correctPlayerRot;

	void Awake()
	{
		correctPlayerPos = transform.position;
		correctPlayerRot = transform.rotation;
	}

	void Update()
	{
		Vector3 before = transform.position;
		transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
		transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 5);

		if(Time.deltaTime > 0 && (transform.position - before).magnitude / Time.deltaTime > 0.5f)
		{
			GetComponent<Animation>().CrossFade("running");
		}
		else
		{
			GetComponent<Animation>().CrossFade("rest");
		}
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		correctPlayerPos = (Vector3)stream.ReceiveNext();
		correctPlayerRot = (Quaternion)stream.ReceiveNext();
	}
}
