// Stand-in for the Prime31 in-app purchase plugin (Prime31): a store where nothing is paid.
// Purchases fail unless a test has called IAP.approveNextPurchaseForTests() first.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Prime31
{
    public class IAPProduct
    {
        public string productId;
        public string title;
        public string price;
    }

    public class GooglePurchase
    {
        public string productId;
    }

    public static class IAP
    {
        private static bool approveNextPurchase;

        // Nothing was ever bought, so this list is always empty.
        public static List<GooglePurchase> androidPurchasedItems
        {
            get
            {
                return new List<GooglePurchase>();
            }
        }

        public static void init(string androidPublicKey)
        {
            Debug.Log("IAP stand-in: init");
        }

        public static void requestProductData(string[] iosProductIdentifiers, string[] androidProductIdentifiers, Action<List<IAPProduct>> completionHandler)
        {
            // Products come from the Android ids alone, each titled by its id and priced at a
            // fixed $0.99, and the iOS ids are ignored; the plugin asks the store instead.
            List<IAPProduct> products = new List<IAPProduct>();
            if (androidProductIdentifiers != null)
            {
                foreach (string id in androidProductIdentifiers)
                {
                    products.Add(new IAPProduct { productId = id, title = id, price = "$0.99" });
                }
            }
            Engine.NextFrame(() =>
            {
                if (completionHandler != null)
                {
                    completionHandler(products);
                }
            });
        }

        public static void purchaseConsumableProduct(string productId, Action<bool, string> completion)
        {
            Purchase(productId, completion);
        }

        public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completion)
        {
            Purchase(productId, completion);
        }

        public static void restoreCompletedTransactions(Action<string> completionHandler)
        {
            // The completion handler is never called here, so code waiting for the end of a
            // restore never hears of it.
            Debug.Log("IAP stand-in: nothing to restore");
        }

        // Test hook: the next purchase (only that one) succeeds.
        public static void approveNextPurchaseForTests()
        {
            approveNextPurchase = true;
        }

        private static void Purchase(string productId, Action<bool, string> completion)
        {
            // The flag is read and cleared at once, so of two purchases made before the next frame
            // only the first succeeds.
            bool approved = approveNextPurchase;
            approveNextPurchase = false;
            Debug.Log("IAP stand-in: purchase " + productId + (approved ? " approved" : " not paid"));
            Engine.NextFrame(() =>
            {
                if (completion != null)
                {
                    if (approved)
                    {
                        completion(true, null);
                    }
                    else
                    {
                        completion(false, "Purchase not paid: " + productId);
                    }
                }
            });
        }
    }

    public static class Utils
    {
        public static void logObject(object obj)
        {
            IEnumerable list = obj as IEnumerable;
            if (list != null && !(obj is string))
            {
                foreach (object item in list)
                {
                    Debug.Log(Describe(item));
                }
            }
            else
            {
                Debug.Log(Describe(obj));
            }
        }

        private static string Describe(object obj)
        {
            if (obj == null)
            {
                return "null";
            }
            FieldInfo[] fields = obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
            if (fields.Length == 0)
            {
                return obj.ToString();
            }
            List<string> parts = new List<string>();
            foreach (FieldInfo field in fields)
            {
                parts.Add(field.Name + ": " + field.GetValue(obj));
            }
            return obj.GetType().Name + " { " + string.Join(", ", parts) + " }";
        }
    }
}
