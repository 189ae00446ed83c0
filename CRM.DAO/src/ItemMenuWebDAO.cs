/*
 * Answers ITEMMENUWEB queries: a permission check for the IDUsuario and IDFilial held in
 * Contexto.Instance, the items of an access group, the children of a parent item, and lookups by
 * URL and page or by id. The permission check takes no user or filial arguments, so its answer
 * always follows the current context.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class ItemMenuWebDAO : AbstractDAO<ItemMenuWEB>
    {
        public ItemMenuWebDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public bool GetExistsPermissaoPorID(long IDItemMenuWeb)
        {
            using(ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Counts the permission rows that reach the item through the profiles this user
                // has in this filial. A null start or end date is replaced by today, so an
                // open-ended profile passes. With a null start and an end of yesterday, the test
                // becomes today BETWEEN today AND yesterday, which fails.
                oSQL.SQL = @"SELECT DISTINCT COUNT(IMP.IDITEMMENUWEB)
                                FROM PERFILUSUARIOFILIALWEB PUFP 
                               INNER JOIN PERMISSAOWEB PP ON PP.IDPERFILACESSOWEB = PUFP.IDPERFILACESSOWEB
                               INNER JOIN ITEMMENUWEB IMP ON IMP.IDITEMMENUWEB = PP.IDITEMMENUWEB
                               WHERE PUFP.IDFILIAL = @IDFILIAL
                                 AND PUFP.IDUSUARIO = @IDUSUARIO
                                 AND CURRENT_DATE BETWEEN DATE(COALESCE(PUFP.DATAINICIOVIGENCIA, CURRENT_DATE)) AND DATE(COALESCE(PUFP.DATAFIMVIGENCIA, CURRENT_DATE))
                                 AND IMP.IDITEMMENUWEB = @IDITEMMENUWEB";

                oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                oSQL.ParamByName["IDITEMMENUWEB"] = IDItemMenuWeb;
                // COUNT returns one row even when nothing matches, so any positive number means
                // permission exists.
                return oSQL.OpenFirstOrDefault<int>() > 0;
            }
        }


        public List<ItemMenuWEB> GetListItensMenuGrupoAcesso(long IDGrupoAcesso)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The group filter sits in the ON clause, so every menu item is listed.
                // PERMITIDOGRUPOACESSO is 1 when the group has a permission row and 0 otherwise.
                // Moving that filter to WHERE would drop the items without permission. DISTINCT
                // folds repeated rows when an item has several matching permission rows.
                oSQL.SQL = @"SELECT 
                                DISTINCT " + GetStringPersistableAttributes("I") + @",
                                CASE 
                                     WHEN GP.IDGRUPOACESSOPERMISSAO IS NULL THEN 0
                                     ELSE 1
                                END AS PERMITIDOGRUPOACESSO
                              FROM ITEMMENUWEB I 
                                LEFT JOIN GRUPOACESSOPERMISSAO GP ON GP.IDITEMMENUWEB = I.IDITEMMENUWEB
                                                           AND GP.IDGRUPOACESSO = @IDGRUPOACESSO";
                oSQL.ParamByName["IDGRUPOACESSO"] = IDGrupoAcesso;
                return oSQL.Open<ItemMenuWEB>();
            }
        }

        public List<ItemMenuWEB> GetListSubMenu(long IDItemMenu)
        {
            using(ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // COALESCE maps a null parent to 0, so passing 0 returns the items that have no
                // IDITEMMENUWEBSUPERIOR.
                oSQL.SQL = $@"SELECT 
                               DISTINCT {GetStringPersistableAttributes()}
                             FROM ITEMMENUWEB WHERE COALESCE(IDITEMMENUWEBSUPERIOR, 0) = @IDITEMMENUWEBSUPERIOR";
                oSQL.ParamByName["IDITEMMENUWEBSUPERIOR"] = IDItemMenu;
                return oSQL.Open<ItemMenuWEB>();
            }
        }

        public ItemMenuWEB GetByUrlEPage(string URL, string Page)
        {
            using(ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // URL and PAGE must both match exactly. If several rows match, only the first row
                // read is returned.
                oSQL.SQL = $@"SELECT 
                               DISTINCT {GetStringPersistableAttributes()}
                             FROM ITEMMENUWEB WHERE URL = @URL AND PAGE = @PAGE ";
                oSQL.ParamByName["URL"] = URL;
                oSQL.ParamByName["PAGE"] = Page;
                return oSQL.OpenFirstOrDefault<ItemMenuWEB>();
            }
        }

        public ItemMenuWEB Get(long IDItemMenuWeb)
        {
            return GetGeneric(IDItemMenuWeb);
        }
    }
}
