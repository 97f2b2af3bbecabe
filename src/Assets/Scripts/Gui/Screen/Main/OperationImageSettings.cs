/*
 * Supplies images for an operation and a random switch duration. GetImageList scans every
 * configured image entry and appends its sprite to the caller's list for each trimmed id that
 * equals the operation's name. GetRandomDuration draws between the two serialized bounds and
 * clamps the result at zero.
 */
#region Using

using System.Collections.Generic;

using UnityEngine;

using Random = UnityEngine.Random;

#endregion

public class OperationImageSettings : MonoBehaviour
{
  #region Types

  public enum OperationImageListBehaviour
  {
    ForAllExcludeOperationInList,
    OnlyForOperationsInList
  }

  [System.Serializable]
  public class OperationImage
  {
    public Sprite image;
    public List<string> listOfOperationIds = new List<string>();
    [HideInInspector]
    public OperationImageListBehaviour listBehaviour;
  }

  #endregion


  #region Fields

  [SerializeField]
  private float switchMinDuration = 1f;

  [SerializeField]
  private float switchMaxDuration = 1f;
  [SerializeField]
  private List<OperationImage> normalOperationImages = new List<OperationImage>();

  #endregion


  #region Variables

  private int lastIndex = -1;

  #endregion


  #region Public methods

  public float GetRandomDuration()
  {
    // If the configured range reaches below zero, negative draws become 0. For example, min -1 and
    // max 1 give a value in [0, 1].
    return Mathf.Max(0f, Random.Range(switchMinDuration, switchMaxDuration));
  }

  public void GetImageList(Operation currOperation, List<Sprite> imagesList)
  {
    for (int j = 0; j < normalOperationImages.Count; j++)
    {
      OperationImage operationImage = normalOperationImages[j];
      // The caller's list is not cleared first. An entry whose id list holds the same name twice
      // adds its sprite twice.
      for (int i = 0; i < operationImage.listOfOperationIds.Count; i++)
      {
        string str = operationImage.listOfOperationIds[i];
        // The comparison is exact and case-sensitive once the surrounding whitespace is trimmed.
        if (str.Trim() == currOperation.name)
        {
          imagesList.Add(operationImage.image);
        }
      }
    }
  }

  #endregion
  
}
