/*
 * Base class for race checkpoints. Each one lists its marks, reports a winding per mark, creates a
 * fresh validator on request, and shows or hides its navigation HUD through the required Locator
 * component.
 */
using System.Collections.Generic;
using UnityEngine;
using game.race.checkpoint.validation;
using geometry;

//-----------------------------------------------------------------------

[RequireComponent(typeof(Locator))]
public abstract class CheckPoint : MonoBehaviour
{
  private Locator _locatorHUD;
  private bool _showNavigationInstructions;
  
#region abstract methods

  public abstract CheckPointValidator CreateValidator();
	public abstract Winding GetMarkWinding(Mark mark);
  public abstract List<Mark> marks { get; }

#endregion
#region properties

  public bool showNavigationInstructions
  {
    get { return _showNavigationInstructions; }
    // Relies on Awake having cached the Locator. The HUD is updated on every set, even when the
    // value does not change.
    set
    {
      _showNavigationInstructions = value;
      _locatorHUD.SetVisible(_showNavigationInstructions);  
    }
  }

#endregion
#region unity methods
  
  void Awake()
  {
    _locatorHUD = GetComponent<Locator>();
  }

#endregion

}
