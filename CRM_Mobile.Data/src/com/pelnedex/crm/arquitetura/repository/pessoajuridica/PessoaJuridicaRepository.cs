/*
 * Reads and writes legal-entity rows in the PESSOAJURIDICA table through the SQL helpers inherited
 * from Repository, reached through one shared instance. The two find methods run the same SELECT,
 * joined to the origin-type table for its description, and return either the first match or the
 * whole list. InsertOrUpdatePessoaJuridica takes its branch from the caller's DCTipoOperacao,
 * draws a sequence value from DralaTra when the record has none, and binds positional parameters
 * whose order must match the '?' placeholders exactly. Deletion and a duplicate-CNPJ check round
 * out the class.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.pessoajuridica;
using com.pelnedex.crm.domain.pessoajuridica;
using com.pelnedex.crm.utils.enuns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.pessoajuridica
{
    public class PessoaJuridicaRepository : Repository<PessoaJuridica>, IPessoaJuridicaRepository, IRepository<PessoaJuridica>
    {
        #region Singleton

        private static PessoaJuridicaRepository _Instance;

        /// <summary>
        /// The instance is created on the first read of Instance, and every later read returns that
        /// same object.
        /// </summary>
        public static PessoaJuridicaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new PessoaJuridicaRepository();
                }

                return _Instance;
            }
        }

        #endregion Singleton

        /// <summary>
        /// Returns the row whose IDPESSOAJURIDICA equals idParceiro, or null through FirstOrDefault
        /// when no row matches.
        /// </summary>
        public PessoaJuridica findPessoaJuridica(long idParceiro)
        {
            Object[] param = new Object[] { idParceiro };

            // The LEFT JOIN keeps records with no origin type, which then get a null description.
            // CGC is aliased to CNPJ so it maps onto the cnpj property.
            return Select<PessoaJuridica>(@"SELECT 
                                    PJ.IDPESSOAJURIDICASEQ,
                                    PJ.IDPESSOAJURIDICA,
                                    PJ.NOMEFANTASIA,
                                    PJ.CGC AS CNPJ,
                                    PJ.DATAREGISTROJUNTACOMERCIAL,
                                    PJ.NUMEROREGISTROJUNTACOMERCIAL,
                                    PJ.DATAFUNDACAO,
                                    PJ.NUMEROFUNCIONARIOS,
                                    PJ.VALORFATURAMENTO,
                                    PJ.VALORFATURAMENTOANUAL,
                                    PJ.VALORCAPITALSOCIAL,
                                    PJ.VALORCAPITALSUBSCRITO,
                                    PJ.VALORCAPITALINTEGRAL,
                                    PJ.IDTIPOORIGEMCLIENTEOPORTUNIDADE as IDTIPOORIGEMCLIENTEOPORTUNIDADE,
                                    TOC.DESCRICAO AS TIPOORIGEMCLIENTEOPORTUNIDADE,
                                    PJ.IDOPERADORATELEFONE,
                                    PJ.DESCOPERADORATELEFONE,
                                    PJ.NUMEROTELEFONE, 
                                    PJ.IDOPERADORACELULAR,
                                    PJ.DESCOPERADORACELULAR,
                                    PJ.NUMEROCELULAR
                            FROM PESSOAJURIDICA PJ
                            LEFT JOIN TIPOORIGEMCLIENTEOPORTUNIDADE TOC ON TOC.IDTIPOORIGEMCLIENTEOPORTUNIDADE = PJ.IDTIPOORIGEMCLIENTEOPORTUNIDADE
                            WHERE PJ.IDPESSOAJURIDICA = ?", param, string.Empty).FirstOrDefault();
        }

        /// <summary>
        /// Runs the same query as findPessoaJuridica but returns the whole result list instead of
        /// its first element, so no match gives an empty list rather than null.
        /// </summary>
        public async Task<List<PessoaJuridica>> findPessoaJuridicaAsync(long idParceiro)
        {
            Object[] param = new Object[] { idParceiro };

            return await SelectAsync<PessoaJuridica>(@"SELECT 
                                    PJ.IDPESSOAJURIDICASEQ,
                                    PJ.IDPESSOAJURIDICA,
                                    PJ.NOMEFANTASIA,
                                    PJ.CGC AS CNPJ,
                                    PJ.DATAREGISTROJUNTACOMERCIAL,
                                    PJ.NUMEROREGISTROJUNTACOMERCIAL,
                                    PJ.DATAFUNDACAO,
                                    PJ.NUMEROFUNCIONARIOS,
                                    PJ.VALORFATURAMENTO,
                                    PJ.VALORFATURAMENTOANUAL,
                                    PJ.VALORCAPITALSOCIAL,
                                    PJ.VALORCAPITALSUBSCRITO,
                                    PJ.VALORCAPITALINTEGRAL,
                                    PJ.IDTIPOORIGEMCLIENTEOPORTUNIDADE as IDTIPOORIGEMCLIENTEOPORTUNIDADE,
                                    TOC.DESCRICAO AS TIPOORIGEMCLIENTEOPORTUNIDADE,
                                    PJ.IDOPERADORATELEFONE,
                                    PJ.DESCOPERADORATELEFONE,
                                    PJ.NUMEROTELEFONE, 
                                    PJ.IDOPERADORACELULAR,
                                    PJ.DESCOPERADORACELULAR,
                                    PJ.NUMEROCELULAR
                            FROM PESSOAJURIDICA PJ
                            LEFT JOIN TIPOORIGEMCLIENTEOPORTUNIDADE TOC ON TOC.IDTIPOORIGEMCLIENTEOPORTUNIDADE = PJ.IDTIPOORIGEMCLIENTEOPORTUNIDADE
                            WHERE PJ.IDPESSOAJURIDICA = ?", param, string.Empty);
     
        }

        /// <summary>
        /// Writes the record according to operacao and returns the caller's idPessoaJuridica cast
        /// to int. For an operacao other than Add or Update nothing is written, but the id is still
        /// returned.
        /// </summary>
        public int InsertOrUpdatePessoaJuridica(PessoaJuridica pessoaJuridica, DCTipoOperacao operacao)
        {
            Object[] parametros = null;

            switch (operacao)
            {
                case DCTipoOperacao.Add:

                    // The sequence value is assigned on the object before the parameter array is
                    // built, so the same value is both bound into the insert and left on
                    // pessoaJuridica for the caller.
                    pessoaJuridica.idPessoaJuridicaSeq = DralaTra.getInstance().getNextID("PESSOAFISICA");
                    // There are 21 values here in the same order as the 21 columns of the INSERT,
                    // with idPessoaJuridicaSeq last. An empty or null cnpj is stored as "0".
                    // IDUSUARIO comes from MobileContext and is written only here; neither update
                    // sets it.
                    parametros = new Object[]
                    {
                        pessoaJuridica.idPessoaJuridica,
                        pessoaJuridica.nomeFantasia,
                        (pessoaJuridica.cnpj.IsNullOrEmpty() ? "0" : pessoaJuridica.cnpj),
                        pessoaJuridica.dataRegistroJuntaComercial,
                        pessoaJuridica.numeroRegistroJuntaComercial,
                        pessoaJuridica.dataFundacao,
                        pessoaJuridica.numeroFuncionarios,
                        pessoaJuridica.valorFaturamento,
                        pessoaJuridica.valorFaturamentoAnual,
                        pessoaJuridica.valorCapitalSocial,
                        pessoaJuridica.valorCapitalSubscrito,
                        pessoaJuridica.valorCapitalIntegral,
                        MobileContext.Instance.getIdUsuario(),
                        pessoaJuridica.IdTipoOrigemClienteOportunidade,
                        pessoaJuridica.IDOperadoraTelefone,
                        pessoaJuridica.DescOperadoraTelefone,
                        pessoaJuridica.NumeroTelefone,
                        pessoaJuridica.IDOperadoraCelular,
                        pessoaJuridica.DescOperadoraCelular,
                        pessoaJuridica.NumeroCelular,
                        pessoaJuridica.idPessoaJuridicaSeq
                    };

                    Insert(@"INSERT 
                                       INTO PESSOAJURIDICA(IDPESSOAJURIDICA,
                                                           NOMEFANTASIA,
                                                           CGC,
                                                           DATAREGISTROJUNTACOMERCIAL,
                                                           NUMEROREGISTROJUNTACOMERCIAL,
                                                           DATAFUNDACAO,
                                                           NUMEROFUNCIONARIOS,
                                                           VALORFATURAMENTO,
                                                           VALORFATURAMENTOANUAL,
                                                           VALORCAPITALSOCIAL,
                                                           VALORCAPITALSUBSCRITO,
                                                           VALORCAPITALINTEGRAL,
                                                           IDUSUARIO,
                                                           IDTIPOORIGEMCLIENTEOPORTUNIDADE,
                                                           IDOPERADORATELEFONE,
                                                           DESCOPERADORATELEFONE,
                                                           NUMEROTELEFONE, 
                                                           IDOPERADORACELULAR,
                                                           DESCOPERADORACELULAR,
                                                           NUMEROCELULAR,
                                                           IDPESSOAJURIDICASEQ) 
                                     VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)", parametros, true, true);
                    break;
                // The id is never generated on update; the row is located by the caller-supplied
                // idPessoaJuridica.
                case DCTipoOperacao.Update:

                        // A record whose sequence is still 0 gets a new one from DralaTra on this
                        // path, and that value is written in the same UPDATE.
                        if (pessoaJuridica.idPessoaJuridicaSeq == 0)
                        {
                            pessoaJuridica.idPessoaJuridicaSeq = DralaTra.getInstance().getNextID("PESSOAFISICA");

                            // There are 20 values: 18 SET columns in statement order, then
                            // idPessoaJuridicaSeq for the last SET, then idPessoaJuridica for the
                            // WHERE.
                            parametros = new Object[]
                            {
                                pessoaJuridica.nomeFantasia,
                                (pessoaJuridica.cnpj.IsNullOrEmpty() ? "0" : pessoaJuridica.cnpj),
                                pessoaJuridica.dataRegistroJuntaComercial,
                                pessoaJuridica.numeroRegistroJuntaComercial,
                                pessoaJuridica.dataFundacao,
                                pessoaJuridica.numeroFuncionarios,
                                pessoaJuridica.valorFaturamento,
                                pessoaJuridica.valorFaturamentoAnual,
                                pessoaJuridica.valorCapitalSocial,
                                pessoaJuridica.valorCapitalSubscrito,
                                pessoaJuridica.valorCapitalIntegral,
                                pessoaJuridica.IdTipoOrigemClienteOportunidade,
                                pessoaJuridica.IDOperadoraTelefone,
                                pessoaJuridica.DescOperadoraTelefone,
                                pessoaJuridica.NumeroTelefone,
                                pessoaJuridica.IDOperadoraCelular,
                                pessoaJuridica.DescOperadoraCelular,
                                pessoaJuridica.NumeroCelular,
                                pessoaJuridica.idPessoaJuridicaSeq,
                                pessoaJuridica.idPessoaJuridica
                            };

                            Execute(@"UPDATE PESSOAJURIDICA 
                                        SET NOMEFANTASIA = ?, CGC = ?,
                                            DATAREGISTROJUNTACOMERCIAL = ?,
                                            NUMEROREGISTROJUNTACOMERCIAL = ?,
                                            DATAFUNDACAO = ?,
                                            NUMEROFUNCIONARIOS = ?,                                           
                                            VALORFATURAMENTO = ?,
                                            VALORFATURAMENTOANUAL = ?,                                           
                                            VALORCAPITALSOCIAL = ?,
                                            VALORCAPITALSUBSCRITO = ?,
                                            VALORCAPITALINTEGRAL = ?,
                                            IDTIPOORIGEMCLIENTEOPORTUNIDADE = ?,
                                            IDOPERADORATELEFONE = ?,
                                            DESCOPERADORATELEFONE = ?,
                                            NUMEROTELEFONE = ?, 
                                            IDOPERADORACELULAR = ?,
                                            DESCOPERADORACELULAR = ?,
                                            NUMEROCELULAR = ?, 
                                            IDPESSOAJURIDICASEQ = ?
                                      WHERE IDPESSOAJURIDICA = ?", parametros, true);
                        }
                        else
                        {
                            // Same as the other update but without the sequence. These 19 values
                            // are the 18 SET columns followed by idPessoaJuridica for the WHERE,
                            // so an existing sequence is left unchanged.
                            parametros = new Object[]
                            {
                             pessoaJuridica.nomeFantasia, (pessoaJuridica.cnpj.IsNullOrEmpty() ? "0" : pessoaJuridica.cnpj),
                             pessoaJuridica.dataRegistroJuntaComercial,
                             pessoaJuridica.numeroRegistroJuntaComercial,
                             pessoaJuridica.dataFundacao,
                             pessoaJuridica.numeroFuncionarios,
                             pessoaJuridica.valorFaturamento,
                             pessoaJuridica.valorFaturamentoAnual,
                             pessoaJuridica.valorCapitalSocial,
                             pessoaJuridica.valorCapitalSubscrito,
                             pessoaJuridica.valorCapitalIntegral,
                             pessoaJuridica.IdTipoOrigemClienteOportunidade,
                             pessoaJuridica.IDOperadoraTelefone,
                             pessoaJuridica.DescOperadoraTelefone,
                             pessoaJuridica.NumeroTelefone,
                             pessoaJuridica.IDOperadoraCelular,
                             pessoaJuridica.DescOperadoraCelular,
                             pessoaJuridica.NumeroCelular,
                             pessoaJuridica.idPessoaJuridica
                            };

                            Execute(@"UPDATE PESSOAJURIDICA 
                                        SET NOMEFANTASIA = ?, 
                                            CGC = ?,
                                            DATAREGISTROJUNTACOMERCIAL = ?,
                                            NUMEROREGISTROJUNTACOMERCIAL = ?,
                                            DATAFUNDACAO = ?,
                                            NUMEROFUNCIONARIOS = ?,                                           
                                            VALORFATURAMENTO = ?,
                                            VALORFATURAMENTOANUAL = ?,                                           
                                            VALORCAPITALSOCIAL = ?,
                                            VALORCAPITALSUBSCRITO = ?,
                                            VALORCAPITALINTEGRAL = ?,
                                            IDTIPOORIGEMCLIENTEOPORTUNIDADE = ?,
                                            IDOPERADORATELEFONE = ?,
                                            DESCOPERADORATELEFONE = ?,
                                            NUMEROTELEFONE = ?, 
                                            IDOPERADORACELULAR = ?,
                                            DESCOPERADORACELULAR = ?,
                                            NUMEROCELULAR = ?
                                      WHERE IDPESSOAJURIDICA = ?", parametros, true);
                        }
                    break;
            }    
                    
            // The result is the caller's id, not the sequence value assigned above. A long beyond
            // int range would not survive this cast intact.
            return (int)pessoaJuridica.idPessoaJuridica;
        }

        /// <summary>
        /// Removes the row keyed by IDPESSOAJURIDICA. The method returns true whenever Delete
        /// returns without throwing, whatever number of rows it affected.
        /// </summary>
        public bool deletePessoaJuridica(long idPessoaJuridica)
        {
            Delete("PESSOAJURIDICA", "IDPESSOAJURIDICA", idPessoaJuridica, true);
            return true;
        }

        /// <summary>
        /// Returns true when some other record has the same CGC. Excluding idParceiro lets a record
        /// being edited keep its own CNPJ. Saves store a missing CNPJ as "0", so passing "0"
        /// matches every other record saved without one.
        /// </summary>
        public bool VerificaCNPJExiste(long idParceiro, string cnpj)
        {
           return Select<PessoaJuridica>("SELECT IDPESSOAJURIDICA FROM PESSOAJURIDICA WHERE CGC = ? AND IDPESSOAJURIDICA <> ?", new Object[] { cnpj, idParceiro }, string.Empty).Count() > 0;
        }
    }
}
