/*
 * Stores and queries construction works (OBRA rows) together with their partner name and work type
 * description, with one shared instance serving all callers. Reads go through SelectAsync and
 * return Obra objects. GetObras restricts to the current business group from MobileContext,
 * applies optional date, description and partner filters, then orders and pages. Salvar checks
 * whether the ID already exists to choose INSERT or UPDATE, drawing new IDs from DralaTra. Excluir
 * clears the croqui points, attachments and machines before the OBRA row inside one transaction.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.obra;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.obra;

namespace com.pelnedex.crm.arquitetura.repository.obra
{
    public class ObraRepository : Repository
    {
        #region Singleton
        private static ObraRepository _Instance;
        /// <summary>
        /// Created on first access and then returned for every later call.
        /// </summary>
        public static ObraRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ObraRepository();
                }
                return _Instance;
            }
        }
        #endregion

        public async Task<Obra> GetObra(long idObra)
        {
            // Inner joins mean a work whose partner or work type row is missing is not found, and
            // the method then returns null just as for an unknown ID.
            string sqlComando =
         $@"SELECT  DISTINCT O.IDOBRA AS IDOBRA,
                                    O.DESCRICAO AS DESCRICAO,
                                    O.DATAINICIO AS DATAINICIO,
                                    O.DATATERMINO AS DATATERMINO,
                                    O.IDPARCEIRO AS IDPARCEIRO,
                                    P.NOME AS PARCEIRO,
                                    O.IDTIPODEOBRA AS IDTIPODEOBRA,
                                    O.VALORCONTRATO AS VALORCONTRATO,
                                    O.LATITUDE AS LATITUDE,
                                    O.LONGITUDE AS LONGITUDE,
                                    TOB.DESCRICAO AS TIPODEOBRA
                               FROM OBRA O 
                              INNER JOIN PARCEIRO P ON P.IDPARCEIRO = O.IDPARCEIRO
                              INNER JOIN TIPODEOBRA TOB ON TOB.IDTIPODEOBRA = O.IDTIPODEOBRA
                              WHERE O.IDOBRA = {idObra}";

            return (await SelectAsync<Obra>(sqlComando, null, "")).FirstOrDefault();
        }

        internal bool Excluir(long idObra)
        {
            // Child tables are deleted before OBRA itself; any Delete that reports false throws,
            // which rolls back everything done so far and rethrows to the caller.
            BeginTransaction();

            try
            {
                if (!Delete("OBRACROQUIPONTO", "IDOBRA", idObra, true))
                {
                    throw new Exception("Não foi possível excluir o Croqui.");
                }

                if (!Delete("OBRAANEXO", "IDOBRA", idObra, true))
                {
                    throw new Exception("Não foi possível excluir o Anexo.");
                }
                
                if (!Delete("OBRAMAQUINAS", "IDOBRA", idObra, true))
                {
                    throw new Exception("Não foi possível excluir a Máquina.");
                }

                if (!Delete("OBRA", "IDOBRA", idObra, true))
                {
                    throw new Exception("Não foi possível excluir Obra.");
                }
                // Reached only after all four deletes succeed.
                Commit(true);
                return true;
            }
            catch (Exception erro)
            {
                Rollback();
                throw erro;
            }
        }

        /// <summary>
        /// startRowIndex and maximumRows page the result; an idParceiro of null or -1 means no
        /// partner filter.
        /// </summary>
        public async Task<List<Obra>> GetObras(DateTime? data, string descricao,  int startRowIndex = 0, int maximumRows = 50, long? idParceiro = default(long?))
        {
            List<Object> listaParametros = new List<Object>();
            string condicoesSql = "";

            if (data != null)
            {
                // DATE on both sides compares only the calendar day, so a work starting at any
                // time on that day matches.
                condicoesSql += " AND DATE(O.DATAINICIO) = DATE(?) ";
                listaParametros.Add(data.Value);
            }

            if (!descricao.IsNullOrEmpty())
            {
                // The description must match exactly, not as a substring.
                condicoesSql += " AND O.DESCRICAO = ? ";
                listaParametros.Add(descricao);
            }

            if (idParceiro != null && idParceiro != -1)
            {
                condicoesSql += $" AND P.IDPARCEIRO = {idParceiro}";
            }

            // Only works of the current business group are listed; the user login comes from a
            // left join, so works without a matching user still appear with no login.
            var sqlComando =
            $@"SELECT  DISTINCT O.IDOBRA AS IDOBRA,
                                    O.DESCRICAO AS DESCRICAO,
                                    O.DATAINICIO AS DATAINICIO,
                                    O.DATATERMINO AS DATATERMINO,
                                    O.IDPARCEIRO AS IDPARCEIRO,
                                    TOB.DESCRICAO AS TIPODEOBRA,
                                    P.NOME AS PARCEIRO,
                                    O.IDTIPODEOBRA AS IDTIPODEOBRA,
                                    O.VALORCONTRATO AS VALORCONTRATO,
                                    O.LATITUDE AS LATITUDE,
                                    O.LONGITUDE AS LONGITUDE,
                                    U.LOGIN AS NOMEUSUARIO
                               FROM OBRA O 
                              INNER JOIN PARCEIRO P ON P.IDPARCEIRO = O.IDPARCEIRO
                              INNER JOIN TIPODEOBRA TOB ON TOB.IDTIPODEOBRA = O.IDTIPODEOBRA
                              LEFT JOIN USUARIO U ON U.IDUSUARIO = O.IDUSUARIO
                              WHERE O.IDGRUPOEMPRESARIAL = {MobileContext.Instance.getIdGrupoEmpresarial()}
                              {condicoesSql}";

            string limiteSql = "";
            if (maximumRows != 0)
            {
                // For example, startRowIndex 50 and maximumRows 50 give the 51st to 100th work in
                // descending IDOBRA order; maximumRows 0 leaves out the limit and returns all
                // matches.
                limiteSql = $"LIMIT {startRowIndex}, {maximumRows}";
            }

            return await SelectAsync<Obra>(sqlComando, listaParametros.ToArray(), "ORDER BY O.IDOBRA DESC " + limiteSql);
        }

        public bool Salvar(Obra obra)
        {
            List<Object> listaParametros = new List<object>();
            string comandoSql = null;

            // Existence is checked in the table, not through a flag on the object, so an Obra
            // whose ID is not found is inserted under a newly generated ID, replacing the one it
            // had.
            DCTipoOperacao tipoOperacao = ExisteObra(obra.idObra) ? DCTipoOperacao.Alterar : DCTipoOperacao.Incluir;
            // The change date is cut to midnight of the current day and written back to the object
            // for both branches.
            obra.dataAlteracao = CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual.Date;

            if (tipoOperacao == DCTipoOperacao.Incluir)
            {
                // The new ID is assigned before the INSERT and stays in obra.idObra, so the caller
                // can read it after saving.
                obra.idObra = DralaTra.getInstance().getNextID("OBRA");
            }

            if (tipoOperacao == DCTipoOperacao.Incluir)
            {
                comandoSql = @"INSERT INTO OBRA ( IDOBRA, DESCRICAO, DATAINICIO, DATATERMINO, IDPARCEIRO, IDTIPODEOBRA, VALORCONTRATO, LATITUDE, LONGITUDE, IDGRUPOEMPRESARIAL, DATAALTERACAO, IDUSUARIO)
                                               VALUES (?,?,?,?,?,?,?,?,?,?,?,?)";

                listaParametros.Add(obra.idObra);
                listaParametros.Add(obra.descricao);
                listaParametros.Add(obra.dataInicio);
                listaParametros.Add(obra.dataTermino);
                listaParametros.Add(obra.idParceiro);
                listaParametros.Add(obra.idTipoDeObra);
                listaParametros.Add(obra.valorContrato);
                listaParametros.Add(obra.latitude);
                listaParametros.Add(obra.longitude);
                listaParametros.Add(MobileContext.Instance.getIdGrupoEmpresarial());
                listaParametros.Add(obra.dataAlteracao);
                // Inserts record the logged-in user from MobileContext, while updates write
                // obra.IDUsuario taken from the object.
                listaParametros.Add(MobileContext.Instance.getIdUsuario());

                return Insert(comandoSql, listaParametros.ToArray(), true, true) > 0;
            }

            if (tipoOperacao == DCTipoOperacao.Alterar)
            {
                comandoSql = @"UPDATE OBRA SET
                                        DESCRICAO = ?,
                                        DATAINICIO = ?,
                                        DATATERMINO = ?,
                                        IDPARCEIRO = ?,
                                        IDTIPODEOBRA = ?,
                                        VALORCONTRATO = ?,
                                        LATITUDE = ?,
                                        LONGITUDE = ?,
                                        DATAALTERACAO = ?,
                                        IDUSUARIO = ?
                                  WHERE IDOBRA = ?";

                listaParametros.Add(obra.descricao);
                listaParametros.Add(obra.dataInicio);
                listaParametros.Add(obra.dataTermino);
                listaParametros.Add(obra.idParceiro);
                listaParametros.Add(obra.idTipoDeObra);
                listaParametros.Add(obra.valorContrato);
                listaParametros.Add(obra.latitude);
                listaParametros.Add(obra.longitude);
                listaParametros.Add(obra.dataAlteracao);
                listaParametros.Add(obra.IDUsuario);

                // The ID is added last because it fills the WHERE placeholder.
                listaParametros.Add(obra.idObra);

                return Execute(comandoSql, listaParametros, true) > 0;
            }

            return true;
        }

        private bool ExisteObra(long idObra)
        {
            // -1 marks an Obra not yet stored, so the count query is skipped.
            if (idObra == -1)
            {
                return false;
            }

            // The count is read as decimal, and any value above zero means the row exists.
            return (ExecuteScalar<decimal>("SELECT COUNT(1) FROM OBRA WHERE IDOBRA = ?", idObra, "")) > 0;
        }

        public void UpdateDataAlteracao(long idObra)
        {
            const string sql = "UPDATE OBRA SET DATAALTERACAO = ? WHERE IDOBRA = ?";
            // Stamps today's date with the time removed, the same form Salvar stores; the number
            // of affected rows is not returned, so the caller cannot tell whether the ID existed.
            Execute(sql, new object[] { CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual.Date, idObra }, true);
        }

    }
}
