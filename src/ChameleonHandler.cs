/*
 * Holds no state; SetData only calls the empty DoDataExchange.
 */
using UnityEngine;

public class ChameleonHandler : MonoBehaviour, IWidget, IHandlerBase {
  
  public void SetData()
  {
    DoDataExchange();
  }

  public void DoDataExchange() { }
}
