/*
 * Reads and writes rows of the PARCEIROMAQUINA table through the inherited Repository helpers,
 * with one shared instance serving all callers. Salvar uses the entity's novo flag to choose
 * between INSERT and UPDATE. It fills the positional ? parameters in the exact column order of
 * each statement, stamping the current time from Contexto and the user from MobileContext. Excluir
 * and Salvar report success only when exactly one row is affected.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using com.pelnedex.crm.domain.maquina;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.arquitetura.repository.maquina
{
    public class ParceiroMaquinaRepository : Repository, com.pelnedex.crm.contracts.IRepository<ParceiroMaquina>
    {
        #region Singleton
        private static ParceiroMaquinaRepository _Instance;
        /// <summary>
        /// Created on first access and then returned for every later call.
        /// </summary>
        public static ParceiroMaquinaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ParceiroMaquinaRepository();
                }
                return _Instance;
            }
        }
        #endregion
        
        public bool Excluir(long ID)
        {
            // Only exactly one deleted row counts as success, so an ID that matches no row gives
            // false instead of an error.
            return Execute("DELETE FROM PARCEIROMAQUINA WHERE IDPARCEIROMAQUINA = ?", ID, true) == 1;
        }

        public ParceiroMaquina GetPorID(long ID)
        {
            // FirstOrDefault yields null when no row has this ID.
            return Select<ParceiroMaquina>("SELECT * FROM PARCEIROMAQUINA WHERE IDPARCEIROMAQUINA = ?", ID, "").FirstOrDefault();
        }

        public bool Salvar(ParceiroMaquina parceiroMaquina)
        {
            // Defaults to an update, and only objects flagged novo are inserted, so an unsaved
            // object without novo set goes to the UPDATE, which matches no row and returns false.
            DCTipoOperacao tipoOperacao = DCTipoOperacao.Alterar;
            if (parceiroMaquina.novo) tipoOperacao = DCTipoOperacao.Incluir;

            List<Object> listaParametros = new List<object>();

            switch (tipoOperacao)
            {
                case DCTipoOperacao.Incluir:                    
                    // Parameters are positional and must follow the column list of the INSERT
                    // below; both the cadastro and atualizacao pairs get the same current time and
                    // user.
                    listaParametros.Add(parceiroMaquina.IDParceiroMaquina);
                    listaParametros.Add(parceiroMaquina.IDMaquina);
                    listaParametros.Add(parceiroMaquina.IDParceiro);
                    listaParametros.Add(parceiroMaquina.IDLocal);
                    listaParametros.Add(CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual);
                    listaParametros.Add(MobileContext.Instance.getIdUsuario());
                    listaParametros.Add(CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual);
                    listaParametros.Add(MobileContext.Instance.getIdUsuario());
                    listaParametros.Add(parceiroMaquina.DataInicioVigencia);
                    listaParametros.Add(parceiroMaquina.DataFimVigencia);
                    listaParametros.Add(parceiroMaquina.MotivoBaixa);
                    // True only when exactly one row was inserted.
                    return Insert(@"INSERT 
                                      INTO PARCEIROMAQUINA (IDPARCEIROMAQUINA, 
                                                            IDMAQUINA, 
                                                            IDPARCEIRO, 
                                                            IDLOCAL, 
                                                            DATACADASTRO, 
                                                            IDUSUARIOCADASTRO, 
                                                            DATAATUALIZACAO, 
                                                            IDUSUARIOATUALIZACAO, 
                                                            DATAINICIOVIGENCIA, 
                                                            DATAFIMVIGENCIA, 
                                                            MOTIVOBAIXA)
                                    VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", listaParametros.ToArray(), true, true) == 1;

                case DCTipoOperacao.Alterar:
                    // DATACADASTRO and IDUSUARIOCADASTRO are left out here, so the original
                    // creation stamp is kept and only the atualizacao pair is refreshed.
                    listaParametros.Add(parceiroMaquina.IDMaquina);
                    listaParametros.Add(parceiroMaquina.IDParceiro);
                    listaParametros.Add(parceiroMaquina.IDLocal);
                    listaParametros.Add(CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual);
                    listaParametros.Add(MobileContext.Instance.getIdUsuario());
                    listaParametros.Add(parceiroMaquina.DataInicioVigencia);
                    listaParametros.Add(parceiroMaquina.DataFimVigencia);
                    listaParametros.Add(parceiroMaquina.MotivoBaixa);
                    // The ID is added last because it fills the WHERE placeholder, after the eight
                    // SET values.
                    listaParametros.Add(parceiroMaquina.IDParceiroMaquina);
                    return Execute(@"UPDATE PARCEIROMAQUINA
                                        SET IDMAQUINA = ?, 
                                            IDPARCEIRO = ?, 
                                            IDLOCAL = ?, 
                                            DATAATUALIZACAO = ?, 
                                            IDUSUARIOATUALIZACAO = ?, 
                                            DATAINICIOVIGENCIA = ?, 
                                            DATAFIMVIGENCIA = ?, 
                                            MOTIVOBAIXA = ?
                                      WHERE IDPARCEIROMAQUINA = ?", listaParametros.ToArray(), true) == 1;

                default:
                    return false;
            }
        }
        public List<ParceiroMaquina> Select()
        {
            // Returns every row, with no parameters and no extra clause.
            return Select<ParceiroMaquina>("SELECT * FROM PARCEIROMAQUINA", null, "");
        }
    }
}
