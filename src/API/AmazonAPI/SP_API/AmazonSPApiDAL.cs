/*
 * Builds Selling Partner API clients from application settings and uses them to page through a
 * seller's orders, the items of one order, and financial events. Each client is built fresh for
 * each call, with AWS signing credentials and LWA credentials read from AppSettings, and is
 * pointed at one fixed regional base address. Each fetch method keeps calling while the payload
 * returns a non-null NextToken, collecting every page and reporting a localized running count
 * through the progress callback. If an exception message contains the quota-exceeded text, the
 * method sets the caller's out flag and returns the pages gathered so far; any other exception is
 * rethrown.
 */
using Amazon.SellingPartnerAPIAA;
using SelteFen.API.AmazonAPI.SP_API.OrderAPI.Api;
using SelteFen.AppDataSettings;
using SellingPartnerAPI.FinanceAPI.Api;
using SellingPartnerAPI.FinanceAPI.Model;
using SellingPartnerAPI.OrderAPI.Model;
using SellingPartnerAPI.TokenAPI.Api;
using SellingPartnerAPI.TokenAPI.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;

namespace SelteFen.API.AmazonAPI.SP_API
{
    /// <summary>
    /// Holds no per-call state; the only shared field is the base address, which is set once in the
    /// static constructor and then only read.
    /// </summary>
    public static class AmazonSPApiDAL
    {
        // *************************************
        // AWS CALLS, *DO NOT* change on any code in here, only config parameters, such as api addresses and other stuff
        
        // For the time being, these are fixed once for Europe. This should stay static and do not ever change it to non static!!!
        private static readonly string _apiAddress;

        /// <summary>
        /// Compared against the lowercased exception message, so this text must stay all lowercase
        /// or it will never match.
        /// </summary>
        private const string QuotaExceeded = "quotaexceeded";

        static AmazonSPApiDAL()
        {
            _apiAddress = "https://sellingpartnerapi-eu.amazon.com";
        }
        
        #region - Create Basic Objects -

        /// <summary>
        /// A new client, with new credential objects, is created on every call, so settings changed
        /// between calls take effect on the next fetch.
        /// </summary>
        private static OrdersV0Api CreateOrderService()
        {
            LWAAuthorizationCredentials lwaAuthorizationCredentials = GetLwaAuthorizationCredentials();

            AWSAuthenticationCredentials awsAuthenticationCredentials = GetAwsAuthenticationCredentials();

            OrdersV0Api ordersV0Api = new OrdersV0Api.Builder()
                .SetAWSAuthenticationCredentials(awsAuthenticationCredentials)
                .SetLWAAuthorizationCredentials(lwaAuthorizationCredentials)
                .Build();

            // Set after Build, so every request from this client goes to the shared regional
            // address.
            ordersV0Api.Configuration.BasePath = _apiAddress;

            return ordersV0Api;
        }

        private static DefaultApi CreateFinancialService()
        {
            LWAAuthorizationCredentials lwaAuthorizationCredentials = GetLwaAuthorizationCredentials();

            AWSAuthenticationCredentials awsAuthenticationCredentials = GetAwsAuthenticationCredentials();

            DefaultApi financialApi = new DefaultApi.Builder()
                .SetAWSAuthenticationCredentials(awsAuthenticationCredentials)
                .SetLWAAuthorizationCredentials(lwaAuthorizationCredentials)
                .Build();

            financialApi.Configuration.BasePath = _apiAddress;

            return financialApi;
        }

        private static TokensApi CreateTokenService()
        {
            LWAAuthorizationCredentials lwaAuthorizationCredentials = GetLwaAuthorizationCredentials();

            AWSAuthenticationCredentials awsAuthenticationCredentials = GetAwsAuthenticationCredentials();

            TokensApi tokensApi = new TokensApi.Builder()
                .SetAWSAuthenticationCredentials(awsAuthenticationCredentials)
                .SetLWAAuthorizationCredentials(lwaAuthorizationCredentials)
                .Build();

            tokensApi.Configuration.BasePath = _apiAddress;

            return tokensApi;
        }

        /// <summary>
        /// Credentials that sign each request; all three values come straight from AppSettings with
        /// no checks here.
        /// </summary>
        private static Amazon.SellingPartnerAPIAA.AWSAuthenticationCredentials GetAwsAuthenticationCredentials()
        {
            var awsAuthenticationCredentials = new Amazon.SellingPartnerAPIAA.AWSAuthenticationCredentials
            {
                AccessKeyId = AppSettings.AmazonAwsAccessKey,
                SecretKey = AppSettings.AmazonAwsSecretKey,
                Region = AppSettings.AmazonAwsRegion,
            };
            return awsAuthenticationCredentials;
        }

        /// <summary>
        /// The refresh token and client id/secret are exchanged for access tokens at the configured
        /// endpoint.
        /// </summary>
        private static Amazon.SellingPartnerAPIAA.LWAAuthorizationCredentials GetLwaAuthorizationCredentials()
        {
            var lwaAuthorizationCredentials = new Amazon.SellingPartnerAPIAA.LWAAuthorizationCredentials
            {
                ClientId = AppSettings.AmazonLWAClientID,
                ClientSecret = AppSettings.AmazonLWAClientSecret,
                RefreshToken = AppSettings.AmazonLWARefreshToken,
                // We're Using endpoint within getting the user's credentials via the configuration
                Endpoint = new Uri(AppSettings.AmazonEndpoint),
            };
            return lwaAuthorizationCredentials;
        }

        #endregion

        #region - Calls to Amazon -

        // get's orders from amazon marketplace between two dates
        // pDateFrom, is the start of the orders, nullable
        // pDateTo, is the last time for orders, nullable
        // pProgress, is a prograss callback displays nice messages for user while getting the orders 
        // pIsThrottleHappened, is the retry state, if it happened, do not save the data (quota exceed)
        public static List<Order> GetOrders(
            DateTime? pDateFrom,
            DateTime? pDateTo,
            IProgress<string> pProgress,
            out bool pIsThrottleHappened,
            List<string> pMarketplaceIds)
        {
            List<Order> orders = new List<Order>();
            pIsThrottleHappened = false;

            try
            {
                // Requests a restricted data token scoped to GET on the orders path, covering the
                // buyerInfo and shippingAddress data elements, so that the returned orders can
                // include those restricted fields.
                CreateRestrictedDataTokenResponse dataToken = CreateTokenService().CreateRestrictedDataToken(
                    new CreateRestrictedDataTokenRequest(
                        null,
                        new List<RestrictedResource>()
                        {
                                new RestrictedResource(method: RestrictedResource.MethodEnum.GET, path: "/orders/v0/orders", dataElements: new List<string>() { "buyerInfo", "shippingAddress" }),
                        }));

                OrdersV0Api ordersApi = CreateOrderService();
                // Replaces the client's access token with the restricted data token, so every page
                // request in the loop below uses it.
                ordersApi.Configuration.AccessToken = dataToken.RestrictedDataToken;

                // dates in sortable format, without milliseconds
                string? startDateTime = pDateFrom is null ? null : ((DateTime)pDateFrom).ToString("s", CultureInfo.InvariantCulture);
                string? endDateTime = pDateTo is null ? null : ((DateTime)pDateTo).ToString("s", CultureInfo.InvariantCulture);

                // the loop has to be somewhere close to the api calls, but this one can't be separate, as nextToken is required for the foreach
                string? nextToken = null;

                // The first request sends a null token; each page's NextToken feeds the next
                // request, and the loop ends once a payload returns no token.
                do
                {
                    var getOrdersResponse = ordersApi.GetOrders(
                        marketplaceIds: pMarketplaceIds,
                        createdAfter: startDateTime,
                        createdBefore: endDateTime,
                        nextToken: nextToken);

                    if (getOrdersResponse is not null)
                    {
                        OrdersList? ordersList = getOrdersResponse.Payload;

                        if (ordersList is not null)
                        {
                            nextToken = ordersList.NextToken;

                            if (ordersList.Orders is not null)
                            {
                                orders.AddRange(ordersList.Orders);
                                // Reports the cumulative total, not the page size: pages of 100
                                // and 37 orders report 100 and then 137.
                                pProgress.Report(GetOrdersString(orders.Count));
                            }
                        }
                    }
                }
                while (nextToken is not null);
            }
            catch (Exception e)
            {
                // Quota has exceed
                if (e.Message.ToLower().Contains(QuotaExceeded))
                {
                    // Orders fetched before the throttled page are still returned; the flag lets
                    // the caller know the list is incomplete and should not be saved.
                    pIsThrottleHappened = true;
                }
                else
                {
                    // A bare throw keeps the original stack trace for the caller.
                    throw;
                }
            }

            return orders;
        }

        /// <summary>
        /// Pairs the given order with all its items, fetched page by page using the order id; the
        /// order object itself is only attached, never changed.
        /// </summary>
        public static AmazonOrderMerged GetOrderDetails(
            string pAmazonOrderId,
            Order pOrder,
            IProgress<string> pProgress,
            out bool pIsThrottleHappened)
        {
            AmazonOrderMerged orderMerged = new AmazonOrderMerged()
            {
                Order = pOrder,
            };
            pIsThrottleHappened = false;

            // Items are gathered locally and attached only after the last page, so a partial list
            // is never assigned.
            List<OrderItem> orderItems = new List<OrderItem>();

            try
            {
                OrdersV0Api ordersApi = CreateOrderService();

                string? nextToken = null;
                do
                {
                    var getOrderItemsResponse = ordersApi.GetOrderItems(
                        pAmazonOrderId,
                        nextToken);

                    if (getOrderItemsResponse is not null)
                    {
                        OrderItemsList? orderItemsList = getOrderItemsResponse.Payload;

                        if (orderItemsList is not null)
                        {
                            nextToken = orderItemsList.NextToken;

                            if (orderItemsList.OrderItems is not null)
                            {
                                orderItems.AddRange(orderItemsList.OrderItems);
                            }
                        }
                    }
                } while (nextToken is not null);

                // When throttling interrupts the loop, this line is skipped, and the returned
                // object carries the order but not the items fetched so far.
                orderMerged.OrderItems = orderItems;
            }
            catch (Exception e)
            {
                if (e.Message.ToLower().Contains(QuotaExceeded))
                {
                    // Same quota handling as GetOrders: the flag is set and the merged object is
                    // returned without rethrowing.
                    pIsThrottleHappened = true;
                }
                else
                {
                    throw;
                }
            }
            
            return orderMerged;
        }

        // gets financial data from amazon
        // pDateFrom, is the start of the transactions
        // pDateTo, is the last time for transaction
        // pProgress, is a prograss callback displays nice messages for user while getting the orders 
        // pIsThrottleReached, is the retry state, if it happened, do not save the data (quota exceed)
        public static List<FinancialEvents> GetFinancialEvents(
            DateTime? pDateFrom,
            DateTime? pDateTo,
            IProgress<string> pProgress,
            out bool pIsThrottleReached)
        {
            List<FinancialEvents> allTransactions = new List<FinancialEvents>();
            pIsThrottleReached = false;

            try
            {
                // Counts only shipment events across pages; other event types in the payload do
                // not change the number shown to the user.
                int shipmentEventCount = 0;

                // init api
                DefaultApi financeApi = CreateFinancialService();

                // the loop has to be somewhere close to the api calls, but this one can't be separate, as nextToken is required for the foreach
                string? nextToken = null;

                do
                {
                    // make api call
                    var listFinancialEventsResponse = financeApi.ListFinancialEvents(
                        null,
                        pDateFrom,
                        pDateTo,
                        nextToken);

                    if (listFinancialEventsResponse is not null)
                    {
                        ListFinancialEventsPayload? payload = listFinancialEventsResponse.Payload;

                        if (payload is not null)
                        {
                            nextToken = payload.NextToken;

                            if (payload.FinancialEvents is not null)
                            {
                                // Each page's whole FinancialEvents object becomes one list entry,
                                // so the list length is the number of non-empty pages, not the
                                // number of events.
                                allTransactions.Add(payload.FinancialEvents);

                                if (payload.FinancialEvents?.ShipmentEventList is not null)
                                {
                                    shipmentEventCount += payload.FinancialEvents.ShipmentEventList.Count;
                                }

                                // Reports the running shipment-event total: pages with 40 and then
                                // 0 shipment events report 40 both times.
                                pProgress.Report(GetTransactionsString(shipmentEventCount));
                            }
                        }
                    }
                } while (nextToken is not null);
            }
            catch (Exception e)
            {
                if (e.Message.ToLower().Contains(QuotaExceeded))
                {
                    // Events gathered before the quota was hit are still returned; the flag tells
                    // the caller the set is incomplete.
                    pIsThrottleReached = true;
                }
                else
                {
                    throw;
                }
            }

            return allTransactions;
        }

        #endregion

        #region - Progress messages -

        /// <summary>
        /// Inserts the count into the {0} slot of the localized template.
        /// </summary>
        private static string GetOrdersString(int pCount)
        {
            return string.Format(AppDataSettings.Localization.AppSettings._0OrdersHasBeenFetchedSuccessfully, pCount);
        }

        private static string GetOrderItemsString(int pCount)
        {
            return string.Format(AppDataSettings.Localization.AppSettings._0OrderItemsHasBeenFetchedSuccessfully, pCount);
        }

        /// <summary>
        /// Receives the running shipment-event count from GetFinancialEvents, not a count of
        /// orders.
        /// </summary>
        private static string GetTransactionsString(int pCount)
        {
            return string.Format(AppDataSettings.Localization.AppSettings._0TransactionsHasBeenFetchedSuccessfully, pCount);
        }

        #endregion
    }
}
