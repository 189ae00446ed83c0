/*
 * Keeps the restriction types attached to a location in LOCALTIPORESTRICAO. It reads them, newest
 * first, for one location (sync or async), saves them with an ID of -1 meaning insert, and deletes
 * them by ID. It also lists the active restriction types for the current business group from
 * TIPORESTRICAOLOCALPARCEIRO. Callers use the lazily created Instance property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.localtiporestricao;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using CRM_Mobile.Domain;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.local;
using CRM_Mobile.Domain.com.pelnedex.cm.contracts.localtiporestricao;
using System.Threading.Tasks;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.tiporestricaolocalparceiro;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.localtiporestricao
{
    public class LocalTipoRestricaoRepository : Repository, ILocalTipoRestricaoRepository
    {
        private static LocalTipoRestricaoRepository _Instance;
        public static LocalTipoRestricaoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new LocalTipoRestricaoRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Only rows with ATIVO = 1 for the group ID from
        /// MobileContext.Instance.getIdGrupoEmpresarial() are returned. That group ID is
        /// concatenated into the SQL text.
        /// </summary>
        public async Task<List<TipoRestricaoLocalParceiro>> FindListaTipoRestricaoLocalParceiroAsync()
        {
            string sql = "SELECT IDTIPORESTRICAOLOCALPARCEIRO, DESCRICAO FROM TIPORESTRICAOLOCALPARCEIRO WHERE ATIVO = 1 AND IDGRUPOEMPRESARIAL = " + MobileContext.Instance.getIdGrupoEmpresarial().ToString();
            return await SelectAsync<TipoRestricaoLocalParceiro>(sql);
        }

        /// <summary>
        /// Results are ordered by DATAHORACADASTRO descending, so the most recently registered
        /// restriction comes first. GetLocalTipoRestricaoAsync runs the same query asynchronously.
        /// </summary>
        public List<LocalTipoRestricao> GetLocalTipoRestricao(long IDLocal)
        {
            string sql = @"SELECT IDLOCALTIPORESTRICAO,
	                              IDLOCAL,
	                              IDTIPORESTRICAOLOCALPARCEIRO,
	                              DATAINICIOVIGENCIA,
	                              DATAFIMVIGENCIA,
	                              DESCRICAOTIPORESTRICAOPARCEIRO,
                                  DATAHORACADASTRO
                             FROM LOCALTIPORESTRICAO
                            WHERE IDLOCAL = ?
                            ORDER BY DATAHORACADASTRO DESC";

            return Select<LocalTipoRestricao>(sql, IDLocal);
        }

        public async Task<List<LocalTipoRestricao>> GetLocalTipoRestricaoAsync(long IDLocal)
        {
            string sql = @"SELECT IDLOCALTIPORESTRICAO,
	                              IDLOCAL,
	                              IDTIPORESTRICAOLOCALPARCEIRO,
	                              DATAINICIOVIGENCIA,
	                              DATAFIMVIGENCIA,
	                              DESCRICAOTIPORESTRICAOPARCEIRO,
                                  DATAHORACADASTRO
                             FROM LOCALTIPORESTRICAO
                            WHERE IDLOCAL = ?
                            ORDER BY DATAHORACADASTRO DESC";

            return await SelectAsync<LocalTipoRestricao>(sql, IDLocal);
        }

        /// <summary>
        /// An ID of -1 triggers a new ID from getNextID and an INSERT. Any other value is treated
        /// as an existing row to UPDATE. Either branch returns true when at least one row is
        /// affected.
        /// </summary>
        public bool Salvar(LocalTipoRestricao entity)
        {
            object[] _params = null;
            DCTipoOperacao tipoOperacao = DCTipoOperacao.Update;

            if (entity.IDLocalTipoRestricao == -1)
            {
                entity.IDLocalTipoRestricao = DralaTra.getInstance().getNextID("LOCALTIPORESTRICAO");
                tipoOperacao = DCTipoOperacao.Insert;
            }

            switch (tipoOperacao)
            {
                case DCTipoOperacao.Insert:
                    // The seven values follow the INSERT column list. The new ID comes first and
                    // the restriction description comes last.
                    _params = new object[]{entity.IDLocalTipoRestricao, entity.IDLocal, entity.IDTipoRestricaoLocalParceiro, entity.DataInicioVigencia,
											entity.DataFimVigencia, entity.DataHoraCadastro, entity.DescricaoTipoRestricaoParceiro};
                    return Insert(@"INSERT INTO LOCALTIPORESTRICAO (IDLOCALTIPORESTRICAO,
                                                                  IDLOCAL, 
                                                                  IDTIPORESTRICAOLOCALPARCEIRO,
                                                                  DATAINICIOVIGENCIA,
                                                                  DATAFIMVIGENCIA,
                                                                  DATAHORACADASTRO,
                                                                  DESCRICAOTIPORESTRICAOPARCEIRO)
                                    VALUES (?, ?, ?, ?, ?, ?, ?)", _params, true, true) > 0;
                case DCTipoOperacao.Update:
                    // Same fields as the insert, minus the ID at the front. The ID moves to the
                    // end to fill WHERE IDLOCALTIPORESTRICAO = ?.
                    _params = new object[]{entity.IDLocal, entity.IDTipoRestricaoLocalParceiro, entity.DataInicioVigencia,
											entity.DataFimVigencia, entity.DataHoraCadastro, entity.DescricaoTipoRestricaoParceiro, entity.IDLocalTipoRestricao};
                    return Execute(@"UPDATE LOCALTIPORESTRICAO SET IDLOCAL = ?,
                                                                 IDTIPORESTRICAOLOCALPARCEIRO = ?, 
                                                                 DATAINICIOVIGENCIA = ?,                                                                  
                                                                 DATAFIMVIGENCIA = ?,
                                                                 DATAHORACADASTRO = ?,
                                                                 DESCRICAOTIPORESTRICAOPARCEIRO = ?
                                     WHERE IDLOCALTIPORESTRICAO = ?", _params) > 0;

                // Only Insert and Update are ever assigned above, so this branch is not reached by
                // the code shown.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Deletes by primary key and returns true whatever Delete does.
        /// </summary>
        public bool Excluir(long ID)
        {
            Delete("LOCALTIPORESTRICAO", "IDLOCALTIPORESTRICAO", ID);
            return true;
        }

        /// <summary>
        /// Returns every restriction row for all locations, with no ORDER BY.
        /// </summary>
        public List<LocalTipoRestricao> Select()
        {
            string sql = @"SELECT IDLOCALTIPORESTRICAO,
	                              IDLOCAL,
	                              IDTIPORESTRICAOLOCALPARCEIRO,
	                              DATAINICIOVIGENCIA,
	                              DATAFIMVIGENCIA,
	                              DESCRICAOTIPORESTRICAOPARCEIRO,
                                  DATAHORACADASTRO
                             FROM LOCALTIPORESTRICAO";

            return Select<LocalTipoRestricao>(sql);
        }

        /// <summary>
        /// Returns null when Select yields no list or no row with this ID.
        /// </summary>
        public LocalTipoRestricao GetPorID(long ID)
        {
            string sql = @"SELECT IDLOCALTIPORESTRICAO,
	                              IDLOCAL,
	                              IDTIPORESTRICAOLOCALPARCEIRO,
	                              DATAINICIOVIGENCIA,
	                              DATAFIMVIGENCIA,
	                              DESCRICAOTIPORESTRICAOPARCEIRO,
                                  DATAHORACADASTRO
                             FROM LOCALTIPORESTRICAO
                            WHERE IDLOCALTIPORESTRICAO = ?";

            List<LocalTipoRestricao> lista = Select<LocalTipoRestricao>(sql, ID);
            return lista == null ? null : lista.FirstOrDefault();
        }
    }
}
