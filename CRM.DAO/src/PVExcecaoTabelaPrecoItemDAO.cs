/*
 * Reads and writes PVEXCECAOTABELAPRECOITEM rows, each linking an exception header to one product
 * class, with the same query-object pattern as the header DAO. Reads join CLASSEDEPRODUTO to
 * return the class description. They can list the items of one header or find items in other
 * headers that use given classes. Salvar decides between insert and update with Get, and Inserir
 * takes the new key from Controller and the registering user from Contexto.Instance.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using static Drarator.Commom.TZ;

namespace CRM.DAO.dao
{
    public class PVExcecaoTabelaPrecoItemDAO : AbstractDAO<CRM.Entidades.entidades.PVExcecaoTabelaPrecoItem>
    {
        /// <summary>
        /// The arguments go to AbstractDAO. Inserir calls Controller.GetNextID, so inserting needs
        /// a non-null Controller.
        /// </summary>
        public PVExcecaoTabelaPrecoItemDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Fetches one item by key together with its class description. Because of the INNER JOIN,
        /// an item whose class has no CLASSEDEPRODUTO row is not returned, and Salvar would then
        /// take the insert path.
        /// </summary>
        public Entidades.entidades.PVExcecaoTabelaPrecoItem Get(long IDPVexcecaoTabelaPrecoItem)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT P.IDPVEXCECAOTABELAPRECOITEM,
                                    P.IDPVEXCECAOTABELAPRECO,
                                    P.IDCLASSEDEPRODUTO,
                                    P.IDUSUARIOCADASTRO,
                                    P.DATAHORACADASTRO,
                                    CP.DESCRICAO AS DESCRICAOCLASSEDEPRODUTO
                               FROM PVEXCECAOTABELAPRECOITEM P
                               INNER JOIN CLASSEDEPRODUTO CP ON (CP.IDCLASSEDEPRODUTO = p.IDCLASSEDEPRODUTO)
                              WHERE P.IDPVEXCECAOTABELAPRECOITEM = @IDPVEXCECAOTABELAPRECOITEM
                               ORDER BY P.DATAHORACADASTRO DESC";
                oSQL.ParamByName["IDPVEXCECAOTABELAPRECOITEM"] = IDPVexcecaoTabelaPrecoItem;

                return oSQL.OpenFirstOrDefault<CRM.Entidades.entidades.PVExcecaoTabelaPrecoItem>();
            }
        }

        /// <summary>
        /// Lists every item of one header, newest registration first. An unknown header yields an
        /// empty result.
        /// </summary>
        public List<Entidades.entidades.PVExcecaoTabelaPrecoItem> GetList(long IDPVexcecaoTabelaPreco)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT P.IDPVEXCECAOTABELAPRECOITEM,
                                    P.IDPVEXCECAOTABELAPRECO,
                                    P.IDCLASSEDEPRODUTO,
                                    P.IDUSUARIOCADASTRO,
                                    P.DATAHORACADASTRO,
                                    CP.DESCRICAO AS DESCRICAOCLASSEDEPRODUTO
                               FROM PVEXCECAOTABELAPRECOITEM P
                               INNER JOIN CLASSEDEPRODUTO CP ON (CP.IDCLASSEDEPRODUTO = p.IDCLASSEDEPRODUTO)
                              WHERE P.IDPVEXCECAOTABELAPRECO = @IDPVEXCECAOTABELAPRECO
                               ORDER BY P.DATAHORACADASTRO DESC";
                oSQL.ParamByName["IDPVEXCECAOTABELAPRECO"] = IDPVexcecaoTabelaPreco;

                return oSQL.Open<CRM.Entidades.entidades.PVExcecaoTabelaPrecoItem>();
            }
        }

        /// <summary>
        /// Finds items in headers other than the given one that use any of the given product
        /// classes, and returns each with its own header's CODIGO. Example: header 5 with classes
        /// {3, 7} produces IN (3,7) and returns items of any header except 5 whose class is 3 or 7.
        /// </summary>
        public List<Entidades.entidades.PVExcecaoTabelaPrecoItem> GetClasseDeProdutoEmPVExcecaoTabelaPreco(long IDPVexcecaoTabelaPreco, IEnumerable<long> IDsClasseDeProduto)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The class IDs are written into the IN list as text; only the header ID is bound
                // as a parameter.
                oSQL.SQL = $@"SELECT P.IDPVEXCECAOTABELAPRECOITEM,
                                    P.IDPVEXCECAOTABELAPRECO,
                                    PVETP.CODIGO AS CODIGOPVEXCECAOTABELAPRECO,
                                    P.IDCLASSEDEPRODUTO,
                                    P.IDUSUARIOCADASTRO,
                                    P.DATAHORACADASTRO,
                                    CP.DESCRICAO AS DESCRICAOCLASSEDEPRODUTO
                               FROM PVEXCECAOTABELAPRECOITEM P
                               INNER JOIN PVEXCECAOTABELAPRECO PVETP ON (PVETP.IDPVEXCECAOTABELAPRECO = P.IDPVEXCECAOTABELAPRECO)
                               INNER JOIN CLASSEDEPRODUTO CP ON (CP.IDCLASSEDEPRODUTO = p.IDCLASSEDEPRODUTO)
                              WHERE P.IDPVEXCECAOTABELAPRECO <> @IDPVEXCECAOTABELAPRECO AND
                                    CP.IDCLASSEDEPRODUTO IN ({string.Join(",", IDsClasseDeProduto)})";
                oSQL.ParamByName["IDPVEXCECAOTABELAPRECO"] = IDPVexcecaoTabelaPreco;

                return oSQL.Open<CRM.Entidades.entidades.PVExcecaoTabelaPrecoItem>();
            }
        }

        /// <summary>
        /// Upserts by key through Get. The boolean from Inserir or Atualizar is discarded.
        /// </summary>
        public void Salvar(Entidades.entidades.PVExcecaoTabelaPrecoItem pvexcecaotabelaprecoitem)
        {
            if (Get(pvexcecaotabelaprecoitem.IDPVExcecaoTabelaPrecoItem) == null)
                Inserir(pvexcecaotabelaprecoitem);
            else
                Atualizar(pvexcecaotabelaprecoitem);
        }

        /// <summary>
        /// The key from Controller.GetNextID is bound directly and not written back to the entity,
        /// so the caller's object keeps its old key. The registering user comes from
        /// Contexto.Instance, while DATAHORACADASTRO comes from the entity. Returns true when
        /// exactly one row was inserted.
        /// </summary>
        private bool Inserir(Entidades.entidades.PVExcecaoTabelaPrecoItem pvexcecaotabelaprecoitem)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"INSERT INTO PVEXCECAOTABELAPRECOITEM ( IDPVEXCECAOTABELAPRECOITEM, IDPVEXCECAOTABELAPRECO, IDCLASSEDEPRODUTO, IDUSUARIOCADASTRO, DATAHORACADASTRO)
                                                                   VALUES (@IDPVEXCECAOTABELAPRECOITEM,@IDPVEXCECAOTABELAPRECO,@IDCLASSEDEPRODUTO,@IDUSUARIOCADASTRO,@DATAHORACADASTRO)";

                oSQL.ParamByName["IDPVEXCECAOTABELAPRECOITEM"] = Controller.GetNextID("PVEXCECAOTABELAPRECOITEM");
                oSQL.ParamByName["IDPVEXCECAOTABELAPRECO"] = pvexcecaotabelaprecoitem.IDPVExcecaoTabelaPreco;
                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = pvexcecaotabelaprecoitem.IDClasseDeProduto;
                oSQL.ParamByName["IDUSUARIOCADASTRO"] = Contexto.Instance.IDUsuario;
                oSQL.ParamByName["DATAHORACADASTRO"] = pvexcecaotabelaprecoitem.DataHoraCadastro;

                return oSQL.ExecSQL() == 1;
            }
        }
        /// <summary>
        /// Rewrites the header, class and registering user for the item's key, so an item can be
        /// moved to another header. DATAHORACADASTRO is absent from the SET list and keeps its
        /// stored value. Returns true when exactly one row changed.
        /// </summary>
        private bool Atualizar(Entidades.entidades.PVExcecaoTabelaPrecoItem pvexcecaotabelaprecoitem)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"UPDATE PVEXCECAOTABELAPRECOITEM SET
                                        IDPVEXCECAOTABELAPRECO = @IDPVEXCECAOTABELAPRECO,
                                        IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO,
                                        IDUSUARIOCADASTRO = @IDUSUARIOCADASTRO
                                  WHERE IDPVEXCECAOTABELAPRECOITEM = @IDPVEXCECAOTABELAPRECOITEM";
                oSQL.ParamByName["IDPVEXCECAOTABELAPRECOITEM"] = pvexcecaotabelaprecoitem.IDPVExcecaoTabelaPrecoItem;
                oSQL.ParamByName["IDPVEXCECAOTABELAPRECO"] = pvexcecaotabelaprecoitem.IDPVExcecaoTabelaPreco;
                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = pvexcecaotabelaprecoitem.IDClasseDeProduto;
                oSQL.ParamByName["IDUSUARIOCADASTRO"] = pvexcecaotabelaprecoitem.IDUsuarioCadastro;
                oSQL.ParamByName["DATAHORACADASTRO"] = pvexcecaotabelaprecoitem.DataHoraCadastro;

                return oSQL.ExecSQL() == 1;
            }
        }
        /// <summary>
        /// Deletes one item by key. The affected-row count is ignored, so an unknown key changes
        /// nothing.
        /// </summary>
        public void Excluir(long IDPVExcecaoTabelaPrecoItem)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"DELETE FROM PVEXCECAOTABELAPRECOITEM WHERE IDPVEXCECAOTABELAPRECOITEM = @IDPVEXCECAOTABELAPRECOITEM";
                oSQL.ParamByName["IDPVEXCECAOTABELAPRECOITEM"] = IDPVExcecaoTabelaPrecoItem;
                oSQL.ExecSQL();
            }
        }
    }
}
