/*
 * Extension methods that show a text message as a plume through the PlumeEmitter on a game object.
 * The prefab is instantiated and its label text set. The plume is then handed to the emitter,
 * which destroys it when its animation ends.
 */
using UnityEngine;

namespace ui.hud
{

public static class PlumeHelper
{
    public static void EmitMessagePlume(this GameObject gameObject, string message, GameObject plumePrefab)
    {
        var plumeEmitter = gameObject.GetComponent<PlumeEmitter>();
        
        if (plumeEmitter == null)
        {
            // Without an emitter, nothing is instantiated.
            return;
        }
        
        var plumeObject = Object.Instantiate(plumePrefab) as GameObject;
        var plumeLabel = plumeObject.GetComponent<UILabel>();
        
        if (plumeLabel == null)
        {
            // A prefab without a UILabel cannot carry the message, so the new instance is
            // destroyed.
            Object.Destroy(plumeObject);
        }
        else
        {
            plumeLabel.text = message;
            plumeEmitter.EmitPlume(plumeLabel, true);
        }
    }
    
    public static void EmitMessagePlume(this Component component, string message, GameObject plumePrefab)
    {
        // Uses the component's game object, so the emitter must be on that object itself.
        EmitMessagePlume(component.gameObject, message, plumePrefab);
    }
}

}
