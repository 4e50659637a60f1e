/*
 * Talks to a payment server over HTTP POST to get an order id, check one order's state and list a
 * user's orders. Results come back through public fields and flags rather than return values. Each
 * public request method resets its result and starts a coroutine that posts form data, parses the
 * JSON reply with LitJson and, on success, fills the result and raises a flag. The coroutine's
 * only yield comes after that work, so it all runs within the StartCoroutine call. convertProToInt
 * and convertProToString translate between store product ids and the server's numeric codes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;
using HttpClient;

public class RTObmeLioPay : PersistentSingleton<RTObmeLioPay>
{
    /// <summary>
    /// Raised when the order-id reply has state 1; oderId and p_oderId then hold the new id. No
    /// flag in this class is ever cleared here, so watchers must reset them.
    /// </summary>
    public bool flagRequestOrderId = false;
    public bool flagOrderIdPaySuccess = false;
    public bool flagAllOrderFetchSuccess = false;

    /// <summary>
    /// The signed-in user's id; RTObmeLioLeanCloud uses it as the cloud save key and stamps it on
    /// local saves.
    /// </summary>
    public string p_userId = string.Empty;
    public string p_oderId = string.Empty;
    public string p_productId = string.Empty;

    /// <summary>
    /// Cleared at each order request and left empty when the request fails.
    /// </summary>
    public string oderId = string.Empty;
    /// <summary>
    /// Cleared at each state query and set to "1" only when the server answers resultCode 200.
    /// </summary>
    public string oderIdState = string.Empty;

    /// <summary>
    /// Holds store product ids, not order ids, one entry per pending order, so the same product can
    /// appear more than once.
    /// </summary>
    public List<string> uncompleteOrderIds;

    //根据userID 和productID返回一个oderId
    public void requestOrderID(string userID, string productID)
    {
        // Clearing first lets a caller tell a failed request, still empty, from a success.
        oderId = string.Empty;
        StartCoroutine(IERequestOrderID(userID, productID));
    }

    private IEnumerator IERequestOrderID(string userID, string productID)
    {
        HttpClients httpClient = new HttpClients();
        Dictionary<string, string> data = new Dictionary<string, string>();
        // The server takes the numeric code, and an unrecognised product id is sent as 0; channel,
        // app and money are fixed values.
        data.Add("productID", "" + convertProToInt(productID));
        data.Add("channelD", "1");
        data.Add("appID", "1");
        data.Add("money", "600");
        data.Add("userID", userID);

        try
        {
            // Any exception from the request, the JSON parse or int.Parse lands in the catch below
            // and is only logged, leaving oderId empty and the flag unset.
            ResultResponse result = httpClient.OpenPostUrl("http://203.0.113.10:8080/zalrelixstudio/pay/getOrderIDByTime", null, data);
            JsonData jsonobj = JsonMapper.ToObject(""+result.GetContent("utf-8"));
            if(jsonobj != null && jsonobj["state"] != null)
            {
                // state is turned into JSON text and parsed, so only a bare JSON number parses;
                // any code other than 1 is only logged.
                int resultCode = int.Parse(jsonobj["state"].ToJson());
                if (resultCode == 1)
                {
                    JsonData dataTable = jsonobj["data"];
                    oderId = string.Empty + dataTable["orderID"];
                    p_oderId = oderId;
                    flagRequestOrderId = true;
                }
                Debug.Log("pelnolix 返回数据IERequestOrderID resultCode "+ resultCode);
            }
        }
        catch (Exception e)
        {
            Debug.Log("pelnolix catch exception param" + e);
        }
        yield return null;
    }

    public void selectOrderIDState(string userID, string OrderId)
    {
        Debug.Log("pelnolix selectOrderIDState" + OrderId);
        oderIdState = string.Empty;
        StartCoroutine(IESelectOrderIDState(userID, OrderId));
    }

    /// <summary>
    /// Same pattern as the order request, but success here is resultCode 200, which marks the order
    /// paid.
    /// </summary>
    private IEnumerator IESelectOrderIDState(string userID, string OrderId)
    {
        HttpClients httpClient = new HttpClients();
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("orderID", OrderId);
        data.Add("userID", userID);

        try
        {
            ResultResponse result = httpClient.OpenPostUrl("http://203.0.113.10:8080/zalrelixstudio/zalrelix/orderVerify", null, data);
            JsonData jsonobj = JsonMapper.ToObject("" + result.GetContent("utf-8"));
            if (jsonobj != null && jsonobj["resultCode"] != null)
            {
                int resultCode = int.Parse(jsonobj["resultCode"].ToJson());
                if (resultCode == 200)
                {
                    oderIdState = "1";
                    flagOrderIdPaySuccess = true;
                }
                Debug.Log("pelnolix 返回数据IESelectOrderIDState resultCode " + resultCode);
            }
        }
        catch (Exception e)
        {
            Debug.Log("pelnolix catch exception param" + e);
        }
        yield return null;
    }

    public void selectAllOrderIDState(string userID)
    {
        // A fresh list per call keeps results from earlier queries out; it stays empty on any
        // failure.
        uncompleteOrderIds = new List<string>();
        StartCoroutine(IESelectAllOrderIDState(userID));
    }

    private IEnumerator IESelectAllOrderIDState(string userID)
    {
        HttpClients httpClient = new HttpClients();
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("userID", userID);

        try
        {
            ResultResponse result = httpClient.OpenPostUrl("http://203.0.113.10:8080/zalrelixstudio/zalrelix/getAllOrder", null, data);
            JsonData jsonobj = JsonMapper.ToObject("" + result.GetContent("utf-8"));
            // size defaults to 0 and only a positive size leads to reading data, so a reply
            // without size counts as no orders.
            int size = 0;
            if (jsonobj != null && jsonobj["size"] != null)
            {
                size = int.Parse(jsonobj["size"].ToJson());
            }
            if(size> 0)
            {
                if(jsonobj["data"] != null)
                {
                    // data is written back to JSON and parsed again, giving a standalone JsonData
                    // that is indexed as an array below.
                    JsonData dataTable = JsonMapper.ToObject(jsonobj["data"].ToJson());
                    if (dataTable != null)
                    {
                        Debug.Log("allOrder:" + dataTable.IsArray + " count" + dataTable.Count);
                        // The fetch counts as done once the array parses, even if no order is
                        // pending; flagAllOrderFetchSuccess is raised after this loop.
                        for (int i = 0; i < dataTable.Count; i++)
                        {
                            // Entries missing any of the four fields are skipped; of the rest,
                            // only state "2" is collected.
                            if (dataTable[i] != null && dataTable[i]["productID"] != null && dataTable[i]["orderID"] != null && dataTable[i]["state"] != null)
                            {
                                string productID = ""+ dataTable[i]["productID"];
                                string orderID = "" + dataTable[i]["orderID"];
                                string state = "" + dataTable[i]["state"];
                                // Each pending order's product code is parsed and mapped back with
                                // convertProToString, so 1412 becomes product_4; a code with no
                                // match adds an empty string.
                                if (state == "2")
                                {
                                    //该订单未处理
                                    uncompleteOrderIds.Add(convertProToString(int.Parse(productID)));
                                }
                            }
                        }
                        //订单查询完毕。
                        flagAllOrderFetchSuccess = true;
                        Debug.Log("pelnolix 返回数据IESelectAllOrderIDState " + dataTable.ToJson());
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("pelnolix catch exception param" + e);
        }
        yield return null;
    }

    /// <summary>
    /// Maps a store product id to the server code, returning 0 when none matches; product_4,
    /// product_5 and product_6 share 1412.
    /// </summary>
    public int convertProToInt(string id)
    {
        int result = 0;
        if (id == SDConstants.product_1)
        {
            result = 1415;
        }
        else if (id == SDConstants.product_2)
        {
            result = 1416;
        }
        else if (id == SDConstants.product_3)
        {
            result = 1417;
        }
        else if (id == SDConstants.product_4 || id == SDConstants.product_5 || id == SDConstants.product_6)
        {
            result = 1412;
        }
        else if (id == SDConstants.product_7)
        {
            result = 1414;
        }
        else if (id == SDConstants.product_10)
        {
            result = 1411;
        }
        else if (id == SDConstants.product_11)
        {
            result = 1491;
        }
        else if (id == SDConstants.product_12)
        {
            result = 1492;
        }
        else if (id == SDConstants.product_13)
        {
            result = 1493;
        }
        else if (id == SDConstants.product_14)
        {
            result = 1494;
        }
        else if (id == SDConstants.product_15)
        {
            result = 1495;
        }
        else if (id == SDConstants.product_16)
        {
            result = 1496;
        }
        else if (id == SDConstants.product_17)
        {
            result = 1497;
        }
        return result;
    }

    /// <summary>
    /// Reverse of convertProToInt, returning string.Empty for an unknown code; 1412 maps back to
    /// product_4 only, so product_5 and product_6 come back as product_4.
    /// </summary>
    public string convertProToString(int product)
    {
        string result = string.Empty;
        if(product == 1411)
        {
            result = SDConstants.product_10;
        }
        else if(product == 1412)
        {
            result = SDConstants.product_4;
        }
        else if (product == 1414)
        {
            result = SDConstants.product_7;
        }
        else if (product == 1415)
        {
            result = SDConstants.product_1;
        }
        else if (product == 1416)
        {
            result = SDConstants.product_2;
        }
        else if (product == 1417)
        {
            result = SDConstants.product_3;
        }
        else if (product == 1491)
        {
            result = SDConstants.product_11;
        }
        else if (product == 1492)
        {
            result = SDConstants.product_12;
        }
        else if (product == 1493)
        {
            result = SDConstants.product_13;
        }
        else if (product == 1494)
        {
            result = SDConstants.product_14;
        }
        else if (product == 1495)
        {
            result = SDConstants.product_15;
        }
        else if (product == 1496)
        {
            result = SDConstants.product_16;
        }
        else if (product == 1497)
        {
            result = SDConstants.product_17;
        }
        return result;
    }
}
