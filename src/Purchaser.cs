using UnityEngine;

/// <summary>
/// The store's purchase component held by the in-purchase store panel. The panel buys through
/// RTIPAManager and is paid through ShopListener, so no member of this component is used.
/// </summary>
public class Purchaser : MonoBehaviour
{
}
