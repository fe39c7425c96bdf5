using UnityEngine;

/// <summary>
/// Something a surfer's wrench can hit: surfers and seagulls.
/// </summary>
public interface IWrenchTarget {
	float Radius { get; }
	float RadiusInflater { get; }
	bool UseUpperCollider();
	Vector3 WorldPos();
	void ReceiveWrenchForce(Vector3 deltaForce);
	bool GetWrenched(float damage);
	bool CanBeWrenched();
}
