using UnityEngine;

// sets a reference to the VeltenixFlowConfiguration ScriptableObject
public class ConfigurationReference : MonoBehaviour {
    /// <summary>
    /// VeltenixFlow.Awake finds this by type and throws if either is null.
    /// </summary>
    public VeltenixFlowConfiguration configuration;
}
