// Stand-in for FastSpring's embedded store (FsprgEmbeddedStore). There is no store to reach here: the
// controller loads a local page naming the order it was asked for into the WebBrowser and raises
// DidLoadStore. Nothing can be paid, so the order stays unpaid: DidReceiveOrder is raised only by
// ReceiveOrder, which only a test calls.
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows.Forms;

namespace FsprgEmbeddedStore
{
    public enum Mode { Active }

    public enum OrderProcessType { Detail, Instant }

    public sealed class StoreParameters
    {
        public OrderProcessType OrderProcessType;
        public string StoreId;
        public string ProductId;
        public string Language;
        public string Referrer;
        public string Coupon;
        public Mode Mode;
    }

    public sealed class DidLoadStoreEventArgs : EventArgs
    {
    }

    public sealed class DidReceiveOrderEventArgs : EventArgs
    {
        public Model.Order Order;
    }

    public delegate void DidLoadStoreHandler(object sender, DidLoadStoreEventArgs e);

    public delegate void DidReceiveOrderEventHandler(object sender, DidReceiveOrderEventArgs e);

    public sealed class Controller
    {
        public event DidLoadStoreHandler DidLoadStore;
        public event DidReceiveOrderEventHandler DidReceiveOrder;
        public WebBrowser WebView;

        public void LoadWithParameters(StoreParameters p)
        {
            WebView.DocumentText = "<html><body><h3>Store " + WebUtility.HtmlEncode(p.StoreId) + "</h3><p>Product " + WebUtility.HtmlEncode(p.ProductId)
                + ", " + p.OrderProcessType + " order, " + p.Mode + ", language " + WebUtility.HtmlEncode(p.Language) + ", referrer " + WebUtility.HtmlEncode(p.Referrer)
                + ", coupon " + WebUtility.HtmlEncode(p.Coupon) + ".</p><p>Not paid.</p></body></html>";
            if (DidLoadStore != null)
            {
                DidLoadStore(this, new DidLoadStoreEventArgs());
            }
        }

        public void ReceiveOrder(Model.Order order)
        {
            if (DidReceiveOrder != null)
            {
                DidReceiveOrder(this, new DidReceiveOrderEventArgs { Order = order });
            }
        }
    }
}

namespace FsprgEmbeddedStore.Model
{
    public sealed class License
    {
        public string FirstLicenseCode;
    }

    public sealed class OrderItem
    {
        public string ProductName;
        public License License;
    }

    public sealed class Order
    {
        public IEnumerable<OrderItem> OrderItems;
        public string CustomerEmail;
    }
}
