// Stand-in for the Photon Unity Networking plug-in (written for this project, no network).
using System;

// Marks a method that PhotonView.RPC may call.
[AttributeUsage(AttributeTargets.Method)]
public class PunRPCAttribute : Attribute
{
}

public enum PhotonTargets { All, MasterClient }
