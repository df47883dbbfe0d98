/*
 * Serves product lookups from one of two sources chosen by UserSettings.IsDataNormMode: the
 * in-memory AppData.ProduktList, or ProduktDal queries. Filters arrive as expression trees, so one
 * predicate can be compiled for the in-memory list or handed to the data layer as an expression.
 * Most entry points first combine the caller's predicate with a filter that drops products whose
 * Status is 200. They merge the two lambdas into one through ExpressionAnd and ParameterReplacer.
 * GetAll can also filter a caller-supplied list and, in DataNorm mode, merges database rows with
 * the in-memory list.
 */
#region

using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;

#endregion

namespace SelteFen.DataAccessLogic
{
    public static class ProduktDataAccess
    {
        /// <summary>
        /// A null predicate becomes x =&gt; true, so with the default pNotCountDeleted the count
        /// covers every product whose Status is not 200. In DataNorm mode the expression goes to
        /// ProduktDal; otherwise it is compiled and run over the memory list.
        /// </summary>
        public static int GetCount(Expression<Func<Produkt, bool>> pRedicate = null, bool pNotCountDeleted = true)
        {
            Expression<Func<Produkt, bool>> vPredicate = x => true;
            if (pRedicate != null)
            {
                vPredicate = pRedicate;
            }

            if (pNotCountDeleted)
            {
                vPredicate = AddNotDeletedFilterExpression(vPredicate);
            }

            var vCount = !UserSettings.IsDataNormMode
                ? AppData.ProduktList.Where(vPredicate.Compile()).Count()
                : ProduktDal.GetCount(vPredicate);

            return vCount;
        }

        /// <summary>
        /// The source is picked in priority order: a supplied list first, then DataNorm mode, then
        /// the memory list. Sorting is always by Nummer, ascending unless pProduktSortDescending is
        /// set.
        /// </summary>
        public static List<Produkt> GetAll(Expression<Func<Produkt, bool>> pRedicate = null,
            bool pNeedJustNotDeleted = true, bool pProduktSortDescending = false,
            List<Produkt> pUseLieferantProduktList = null, bool pNeedOrdering = true)
        {
            Expression<Func<Produkt, bool>> vPredicate = x => true;
            if (pRedicate != null)
            {
                vPredicate = pRedicate;
            }

            if (pNeedJustNotDeleted)
            {
                vPredicate = AddNotDeletedFilterExpression(vPredicate);
            }

            var vList = new List<Produkt>();
            if (pUseLieferantProduktList != null)
            {
                if (pNeedOrdering)
                {
                    vList = !pProduktSortDescending
                        ? pUseLieferantProduktList.Where(vPredicate.Compile()).OrderBy(x => x.Nummer).ToList()
                        : pUseLieferantProduktList.Where(vPredicate.Compile()).OrderByDescending(x => x.Nummer)
                            .ToList();
                }
                else
                {
                    vList = pUseLieferantProduktList.Where(vPredicate.Compile()).ToList();
                }
            }
            else if (UserSettings.IsDataNormMode)
            {
                AppData.ReadChangedProduktAndUpdateDatanorm();

                var vDataNormOrderedList =
                    pProduktSortDescending
                        ? AppData.ProduktList.Where(vPredicate.Compile()).OrderByDescending(x => x.Nummer).ToList()
                        : AppData.ProduktList.Where(vPredicate.Compile()).OrderBy(x => x.Nummer).ToList();

                // ProduktTakeRows must have a value here, since .Value throws otherwise. Database
                // rows come first and the sorted memory list follows; Union drops items equal
                // under Produkt's equality and does not re-sort. pNeedOrdering has no effect in
                // this branch.
                vList = ProduktDal.GetAll(UserSettings.ProduktTakeRows.Value,
                        vPredicate, pProduktSortDescending, true)
                    .Union(vDataNormOrderedList).ToList();
            }
            else if (pNeedOrdering)
            {
                vList = pProduktSortDescending
                    ? AppData.ProduktList.Where(vPredicate.Compile()).OrderByDescending(x => x.Nummer).ToList()
                    : AppData.ProduktList.Where(vPredicate.Compile()).OrderBy(x => x.Nummer).ToList();
            }
            else
            {
                vList = AppData.ProduktList.Where(vPredicate.Compile()).ToList();
            }

            return vList;
        }

        private static Expression<Func<Produkt, bool>> AddNotDeletedFilterExpression(
            Expression<Func<Produkt, bool>> pPredicate1)
        {
            // Status 200 is the value the not-deleted filters exclude; e.g. x => x.Nummer == "A1"
            // becomes x => x.Nummer == "A1" && x.Status != 200.
            Expression<Func<Produkt, bool>> vPredicate2 = x => x.Status != (int)DokumentStatus.Deleted;
            return ExpressionAnd(pPredicate1, vPredicate2);
        }

        /// <summary>
        /// Joins the two lambda bodies with a short-circuit AND. Each body still refers to its own
        /// lambda's parameter, so ParameterReplacer rewrites every parameter to one new parameter
        /// before the bodies are wrapped in a single lambda.
        /// </summary>
        public static Expression<Func<T, bool>> ExpressionAnd<T>(Expression<Func<T, bool>> pPredicate1,
            Expression<Func<T, bool>> pPredicate2)
        {
            var vParam = Expression.Parameter(typeof(Produkt));
            var vCombined = Expression.AndAlso(pPredicate1.Body, pPredicate2.Body);

            vCombined =
                (BinaryExpression)new ParameterReplacer(vParam).Visit(vCombined);

            return Expression.Lambda<Func<T, bool>>(vCombined, vParam);
        }

        /// <summary>
        /// Same construction with Expression.Or, which on booleans evaluates both sides instead of
        /// short-circuiting.
        /// </summary>
        private static Expression<Func<T, bool>> ExpressionOr<T>(Expression<Func<T, bool>> pPredicate1,
            Expression<Func<T, bool>> pPredicate2)
        {
            var vParam = Expression.Parameter(typeof(Produkt));
            var vCombined = Expression.Or(pPredicate1.Body, pPredicate2.Body);

            vCombined =
                (BinaryExpression)new ParameterReplacer(vParam).Visit(vCombined);

            return Expression.Lambda<Func<T, bool>>(vCombined, vParam);
        }

        /// <summary>
        /// Turns every parameter node it visits into the one it was given, whatever its name, so
        /// the merged bodies share a single parameter.
        /// </summary>
        internal class ParameterReplacer : ExpressionVisitor
        {
            private readonly ParameterExpression _parameter;
            
            internal ParameterReplacer(ParameterExpression parameter)
            {
                _parameter = parameter;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                return base.VisitParameter(_parameter);
            }
        }
        public static Produkt Get(int pId)
        {
            Produkt vResult;
            // Looks up by ID without the Status filter, so a product with Status 200 is still
            // returned.
            if (UserSettings.IsDataNormMode)
            {
                vResult = ProduktDal.Get(pX =>
                    pX.ID == pId);
            }
            else
            {
                vResult = AppData.ProduktList.GetById(pId);
            }

            return vResult;
        }

        public static void RefreshMemory(Produkt pProdukt)
        {
            // Membership is checked by ID; a product not yet in the list is only added.
            if (AppData.ProduktList.Contains(pProdukt.ID))
            {
                AppData.ProduktList.Remove(pProdukt);
            }

            AppData.ProduktList?.Add(pProdukt);
        }

        /// <summary>
        /// With the default pNeedDeleted = true the Status filter is added, so products with Status
        /// 200 are excluded; passing false includes them.
        /// </summary>
        public static Produkt Get(Expression<Func<Produkt, bool>> pRedicate = null, bool pNeedDeleted = true)
        {
            Produkt vResult;

            Expression<Func<Produkt, bool>> vPredicate = x => true;
            if (pRedicate != null)
            {
                vPredicate = pRedicate;
            }
            if (pNeedDeleted)
            {
                vPredicate = AddNotDeletedFilterExpression(vPredicate);
            }

            if (UserSettings.IsDataNormMode)
            {
                vResult = ProduktDal.Get(vPredicate);
            }
            else
            {
                vResult = AppData.ProduktList.Get(vPredicate);
            }

            return vResult;
        }

        /// <summary>
        /// The projection is compiled for the memory list and passed to ProduktDal as an
        /// expression; no Status filter is added here.
        /// </summary>
        public static List<string> GetColumnValues(Expression<Func<Produkt, string>> pRedicate)
        {
            var vResult = new List<string>();

            if (UserSettings.IsDataNormMode)
            {
                vResult = ProduktDal.GetColumnValues(pRedicate, false);
            }
            else
            {
                vResult = AppData.ProduktList.Select(pRedicate.Compile()).ToList();
            }

            return vResult;
        }

        public static ProduktListHelper GetColumnValues()
        {
            var vResult = new ProduktListHelper();

            if (UserSettings.IsDataNormMode)
            {
                vResult = new ProduktListHelper(); 
            }
            else
            {
                // Fills the helper from a snapshot of the memory list taken by ToList.
                vResult.AddProduktListToResultLists(AppData.ProduktList.ToList());
            }

            return vResult;
        }
    }
}
