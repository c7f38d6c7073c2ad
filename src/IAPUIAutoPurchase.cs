/*
 * Drives a popup's action on its own and then closes the popup, using Messenger commands. In
 * Awake, a product that is already unlocked skips the purchase entirely and schedules a Close
 * command after 3 seconds. A locked product instead listens for command availability and sends its
 * configured action once, the first time that action is reported executable. When the
 * purchase-complete event arrives for its productId, it schedules Close after 1 second. The two
 * flags make the command and the close each happen at most once.
 */
using System.Collections.Generic;
using UnityEngine;

public class IAPUIAutoPurchase : MonoBehaviour {

    #region private variables

    /// <summary>
    /// Set once the action command has been sent, so later availability reports are ignored.
    /// </summary>
    private bool __doPurchase;

    /// <summary>
    /// Set once a close is scheduled; after that, both handlers return at once.
    /// </summary>
    private bool _doClose;

    private bool _productLocked = true;

    #endregion

    #region public variables

    public IAPAction action = IAPAction.Purchase;

    public string productId = string.Empty;

    #endregion

    #region public properties

    /// <summary>
    /// Queries GetUnlock only while still locked; once it reports unlocked, the value stays false
    /// and is not queried again.
    /// </summary>
    protected bool productLocked
    {
        get
        {
            if (_productLocked) { _productLocked = !InAppProducts.instance.GetUnlock(productId); }
            return _productLocked;
        }
    }

    #endregion

    #region unity methods

    protected void OnCommandCanExecute(List<IAPAction> actions, bool aCanExecute)
    {
        if (__doPurchase || _doClose) { return; }

        // Fires only when the action is reported executable and the action list contains this
        // component's action.
        if (aCanExecute && actions.Contains(action))
        {
            __doPurchase = true;
            Messenger.Broadcast<IAPAction, string>("mg_iapUICommand", action, productId);
        }
    }

    private void OnPurchaseComplete(string a_productId, bool success)
    {
        if (_doClose) { return; }
        // Completions for other products are ignored; either result, success or failure, leads to
        // the close.
        if (productId != a_productId) { return; }
        _doClose = true;
        StartCoroutine(MgCoroutineHelper.WaitThenCallback(1.0f, () => {
            Messenger.Broadcast<IAPAction, string>("mg_iapUICommand", 
                                                            IAPAction.Close, string.Empty);
        }));
    }

    private void Awake()
    {
        if (productLocked)
        {
            Messenger.AddListener<List<IAPAction>, bool>("mg_iapUICmdCanExecute", OnCommandCanExecute);
            Messenger.AddListener<string, bool>("mg_iapUIPurchaseComplete", OnPurchaseComplete);
        }
        else
        {
            _doClose = true;
            StartCoroutine(MgCoroutineHelper.WaitThenCallback(3.0f, () => {
                Messenger.Broadcast<IAPAction, string>("mg_iapUICommand", 
                                                               IAPAction.Close, string.Empty);
            }));
        }
    }

    /// <summary>
    /// Removes each listener only when its event key exists and holds a non-null delegate.
    /// </summary>
    void OnDestroy()
    {
        if (Messenger.eventTable.ContainsKey("mg_iapUICmdCanExecute"))
        {
            var del = Messenger.eventTable["mg_iapUICmdCanExecute"];
            if (del != null)
            {
                Messenger.RemoveListener<List<IAPAction>, bool>("mg_iapUICmdCanExecute", OnCommandCanExecute);
            }
        }

        if (Messenger.eventTable.ContainsKey("mg_iapUIPurchaseComplete"))
        {
            var del = Messenger.eventTable["mg_iapUIPurchaseComplete"];
            if (del != null)
            {
                Messenger.RemoveListener<string, bool>("mg_iapUIPurchaseComplete",
                                                                        OnPurchaseComplete);
            }
        }
    }
    #endregion

}
