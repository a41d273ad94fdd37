/*
 * Callbacks for in-app purchases: item list request result, then per-SKU purchase success or
 * failure.
 */
using System.Collections.Generic;

public interface IIAPHelperListener
{
    void RequestComplete(List<IapData> _itemList);
    void RequestFailed();

    void PurchaseComplete(string _sku);
    void PurchaseFailed(string _sku);
}
