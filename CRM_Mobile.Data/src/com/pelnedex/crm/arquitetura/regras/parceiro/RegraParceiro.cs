/*
 * Saves a partner record and its dependent collections through the repository singletons and the
 * other rule classes, and reads the configuration values that drive the partner edit screens.
 * Saving takes two calls in order. SalvarOuAtualizar writes the partner row and its physical or
 * legal person row. SalvarOuAtualizarDependentes then walks each child list of the static parceiro
 * field, deleting, inserting or updating the flagged items. The static idLocalTemp carries the
 * held-back default location from the first call to the second, and the first failing step ends
 * the walk with its tuple of success flag and message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.domain.pessoafisica;
using com.pelnedex.crm.arquitetura.repository.pessoafisica;
using com.pelnedex.crm.domain.pessoajuridica;
using com.pelnedex.crm.arquitetura.repository.pessoajuridica;
using com.pelnedex.crm.domain.area;
using com.pelnedex.crm.domain.bempatrimonial;
using com.pelnedex.crm.domain.conjuge;
using com.pelnedex.crm.domain.contato;
using com.pelnedex.crm.domain.filho;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.parceirofornecedor;
using com.pelnedex.crm.domain.parceiroimagem;
using com.pelnedex.crm.domain.parceiroconsultoria;
using com.pelnedex.crm.domain.parceirocanal;
using com.pelnedex.crm.domain.maquina;
using com.pelnedex.crm.domain.maquinaimagem;
using com.pelnedex.crm.domain.maquinahorimetro;
using com.pelnedex.crm.domain.parceirosocio;
using com.pelnedex.crm.domain.parceiroavalista;
using com.pelnedex.crm.domain.referencia;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.regras.local;
using com.pelnedex.crm.arquitetura.regras.area;
using com.pelnedex.crm.arquitetura.regras.bempatrimonial;
using com.pelnedex.crm.arquitetura.regras.conjuge;
using com.pelnedex.crm.arquitetura.regras.filho;
using com.pelnedex.crm.arquitetura.regras.referencias;
using com.pelnedex.crm.arquitetura.regras.contato;
using com.pelnedex.crm.arquitetura.regras.parceirofornecedor;
using com.pelnedex.crm.arquitetura.regras.parceiroimagem;
using com.pelnedex.crm.arquitetura.regras.parceirocanal;
using com.pelnedex.crm.arquitetura.regras.maquina;
using com.pelnedex.crm.arquitetura.regras.maquinaimagem;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.contaContabilParceiro;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.contacontabilparceiro;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.maquina;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.maquinasuportamonitor;
using CRM_Mobile.Data.com.pelnedex.arquitetura.regras.maquinahorimetro;
using CRM_Mobile.Data.com.pelnedex.arquitetura.regras.parceiroavalista;
using CRM_Mobile.Data.com.pelnedex.arquitetura.regras.parceirotipoparceiro;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.parceirotipoparceiro;
using com.pelnedex.crm.arquitetura.regras.parceirosocio;
using com.pelnedex.crm.arquitetura.regras.parceiroconsultoria;

namespace com.pelnedex.crm.arquitetura.regras.parceiro
{
    /// <summary>
    /// A static rule class: all its state lives in static fields, so every caller in the process
    /// shares one partner being edited, one idLocalTemp and one set of repository instances.
    /// </summary>
    public class RegraParceiro
    {
        #region Atributos Estaticos
        /// <summary>
        /// The partner whose dependent lists SalvarOuAtualizarDependentes and AlterouRegistros
        /// read. SalvarOuAtualizar takes its partner as a parameter instead. Callers must therefore
        /// place the object here before saving dependents, or the children are tied to whatever id
        /// this field holds.
        /// </summary>
        public static Parceiro parceiro = new Parceiro();
        /// <summary>
        /// Repository singletons are fetched once, when the type is initialised, and every call
        /// reuses them.
        /// </summary>
        private static ParceiroRepository parceiroRep = ParceiroRepository.Instance;
        private static ConfiguracaoRepository configRep = ConfiguracaoRepository.Instance;
        private static PessoaJuridicaRepository pessoaJuridicaRep = PessoaJuridicaRepository.Instance;
        private static PessoaFisicaRepository pessoaFisicaRep = PessoaFisicaRepository.Instance;
        private static ContaContabilParceiroRepository contaContabilParceiroRep = ContaContabilParceiroRepository.Instance;
        private static MaquinaSuportaMonitorRepository maquinaSuportaMonitorDAO = MaquinaSuportaMonitorRepository.Instance;
        #endregion
    
        /// <summary>
        /// Holds the id a default location had before it was saved. SalvarOuAtualizar sets it and
        /// the location loop of SalvarOuAtualizarDependentes reads it, so the two must run in that
        /// order with no other SalvarOuAtualizar in between, since each call resets it.
        /// </summary>
        static Nullable<long> idLocalTemp;
        public static bool maquinaSalvouNoBanco { get; set; }

		#region Métodos

		/// <summary>
		/// Returns (true, null) on success or (false, message) on failure. With emMemoria true
		/// nothing is written and success comes back at once. mensagemErroLocal is the message
		/// returned when a new partner brings no new location.
		/// </summary>
		public static Tuple<bool, String> SalvarOuAtualizar(Parceiro parceiro, String mensagemErroLocal, bool emMemoria = false)
        {
            // Cleared on every call, including the in-memory path, so a default location from an
            // earlier save cannot carry over into this one.
            idLocalTemp = null;
            if (!emMemoria)
            {
                try
                {
                    // For a new partner the id is forced to -1 before the insert. Every later step
                    // uses parceiro.idParceiro as it stands after InsertOrUpdateParceiro as the
                    // key of the person and account rows.
                    if (parceiro.novo)
                    {
                        parceiro.idParceiro = -1;

                        // A new partner needs at least one location flagged novo. A null list, or
                        // one holding only existing locations, fails here before anything is
                        // written.
                        if (parceiro.listLocal == null || (parceiro.listLocal.Where(s => s.novo).Count(s => s.novo) == 0))
                        {
                            string erro = mensagemErroLocal;
                            return new Tuple<bool, String>(false, erro);
                        }
                    }

                    // With no default location set, the first location's id goes to idLocalTemp,
                    // so that location becomes the default once the dependents are saved. A
                    // non-null but empty list makes the indexer throw, and the outer catch turns
                    // that into a failed tuple.
                    if (parceiro.listLocal != null)
                    {
                        // When the default points at a location that is itself new, its id is
                        // moved to idLocalTemp and the partner is saved with no default. Example:
                        // idLocalPadrao 5 and a new location with idLocal 5 give idLocalTemp 5 and
                        // idLocalPadrao null. A default pointing at an existing location is left
                        // unchanged and idLocalTemp stays null.
                        if (parceiro.idLocalPadrao != null)
                        {
                            if (parceiro.listLocal.Where(s => s.idLocal == parceiro.idLocalPadrao && s.novo).Count() > 0)
                            { 
                                idLocalTemp = parceiro.idLocalPadrao;
                                parceiro.idLocalPadrao = null;
                            }
                        }
                        else
                            idLocalTemp = parceiro.listLocal[0].idLocal;
                    }

                    // A failure in this inner block returns the exception message directly,
                    // without the EnviaInsights call the outer catch makes.
                    try
                    {
                        //Salva pessoa
                        if (!parceiroRep.InsertOrUpdateParceiro(parceiro))
                        {
                            // The entity name in the message comes from MobileContext, so the text
                            // follows the configured nomenclature.
                            string erro = String.Format("Falha ao gravar {0}!", MobileContext.Instance.getNomenclaturaProdutor("Parceiro"));
                            return new Tuple<bool, String>(false, erro);
                        }
                    }
                    catch (Exception ex)
                    {
                        return new Tuple<bool, String>(false, ex.Message);
                    }

                    // Starts as an insert and is switched to an update below when a person row
                    // already exists under the partner id.
                    DCTipoOperacao tpOperacao = DCTipoOperacao.INSERIR;

                    // A null tipoPessoa is read as the enum's default value. A value that matches
                    // neither case writes no person row, and the method still ends in success.
                    switch ((int)parceiro.tipoPessoa.GetValueOrDefault())
                    {
                        case (int)DCTipoPessoa.JURIDICA:
                            // This lookup alone decides between insert and update for the legal
                            // person row.
                            var pessoaJuridica = pessoaJuridicaRep.findPessoaJuridica(parceiro.idParceiro);

                            if (pessoaJuridica != null)
                                tpOperacao = DCTipoOperacao.ALTERAR;

                            // The legal person row uses the partner's id as its own key.
                            parceiro.pessoaJuridica.idPessoaJuridica = parceiro.idParceiro;

                            // A zero return from the repository counts as a failed write.
                            if (pessoaJuridicaRep.InsertOrUpdatePessoaJuridica(parceiro.pessoaJuridica, tpOperacao) == 0)
                            {
                                String erro = "Falha ao gravar Pessoa Jurídica!";
                                return new Tuple<bool, String>(false, erro);
                            }

                            // Once the legal person row is saved, any physical person row under
                            // the same id is deleted. A partner that switched type therefore keeps
                            // only one kind of person row.
                            var pessoaFisica = pessoaFisicaRep.findPessoaFisica(parceiro.idParceiro);
                            if (pessoaFisica != null)
                                pessoaFisicaRep.deletePessoaFisica(parceiro.idParceiro);

                            break;

                        case (int)DCTipoPessoa.FISICA:
                            // An existing row turns the write into an update and keeps that row's
                            // idPessoaFisicaComplementar.
                            var pessoaF = pessoaFisicaRep.findPessoaFisica(parceiro.idParceiro);
                            if (pessoaF != null)
                            {
                                tpOperacao = DCTipoOperacao.ALTERAR;
                                parceiro.pessoaFisica.idPessoaFisicaComplementar = pessoaF.idPessoaFisicaComplementar;
                                // The spouse attached here is the first non-excluded entry of the
                                // static parceiro field's listConjuge, not of the parameter's
                                // list. A null list yields null.
                                parceiro.pessoaFisica.conjuge = RegraParceiro.parceiro.listConjuge?.Where(o => !o.excluido).FirstOrDefault();
                            }

                            // Keyed by the partner id, as in the legal person case.
                            parceiro.pessoaFisica.idPessoaFisica = parceiro.idParceiro;

                            // As with the legal person row, a zero return is treated as failure.
                            if (pessoaFisicaRep.InsertOrUpdatePessoaFisica(parceiro.pessoaFisica, tpOperacao) == 0)
                            {
                                String erro = "Falha ao gravar Pessoa Física!";
                                return new Tuple<bool, String>(false, erro);
                            }

                            // This mirrors the legal person case: a leftover legal person row
                            // under this id is removed.
                            var pessoaJ = pessoaJuridicaRep.findPessoaJuridica(parceiro.idParceiro);

                            if (pessoaJ != null)
                                pessoaJuridicaRep.deletePessoaJuridica(parceiro.idParceiro);

                            // A physical person partner also loses every ContaContabilParceiro row
                            // stored under its id, with one delete call per row. A null or empty
                            // result skips the loop.
                            var contaContabilParceiro = contaContabilParceiroRep.FindContaContabilParceiro(parceiro.idParceiro);

                            if (contaContabilParceiro != null && contaContabilParceiro.Any())
                                foreach (ContaContabilParceiro contaContabil in contaContabilParceiro)
                                    contaContabilParceiroRep.DeleteContaContabilParceiro(contaContabil.idContaContabilParceiro);

                           
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Unexpected errors anywhere in the save are sent to EnviaInsights before the
                    // message is returned.
                    DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                    return new Tuple<bool, String>(false, ex.Message);
                }
            }
            
            // Reached both after a full save and when emMemoria skips the write.
            return new Tuple<bool, String>(true, null);
        }

		/// <summary>
		/// Saves the dependent lists of the static parceiro field in a fixed order, after
		/// SalvarOuAtualizar has given the partner its id. Returns the first failing tuple, or
		/// (true, null) when every list was written.
		/// </summary>
		public static Tuple<bool, String> SalvarOuAtualizarDependentes(List<Action<long>> MetodosPadraoNovo = null)
        {
            try
            {
                // Each callback runs in list order with the static partner's id. A null list skips
                // this step, and an exception from any callback returns (false, message) before
                // any list is touched.
                if(MetodosPadraoNovo != null)
                    foreach (Action<long> metodoPadrao in MetodosPadraoNovo)
                        metodoPadrao.Invoke(parceiro.idParceiro);
            }
            catch (Exception e)
            {
                return new Tuple<bool, String>(false, e.Message);
            }

            // When nothing is flagged in the lists AlterouRegistros checks, there is nothing to
            // write. That check does not look at listParceiroMaquina, so pending changes that sit
            // only in that list also take this early return.
            if (!AlterouRegistros())
                return new Tuple<bool, String>(true, null);

            // Each loop below overwrites this value before testing it.
            Tuple<bool, String> result = new Tuple<bool, string>(false, null);

            // Locations are handled ahead of every other list. Only items flagged novo or alterado
            // are written, and this method has no delete path for locations.
            if (parceiro.listLocal != null)
            {
                foreach (var local in parceiro.listLocal.Where(s => s.novo || s.alterado))
                {
                    // Each location is tied to the partner id before it is saved.
                    local.idParceiro = parceiro.idParceiro;

                    // Keeps the id the location had before saving, so it can be matched against
                    // idLocalTemp after RegraLocal.SalvarOuAtualizar runs.
                    var vezAntiga = local.idLocal;
                    local.idLocal = local.novo ? vezAntiga : local.idLocal;
                    // Passes the location, false, its novo flag and its RegraConsultaRegiao to
                    // RegraLocal. The tuple that comes back becomes the running result.
                    result = RegraLocal.SalvarOuAtualizar(local,false, local.novo, local.RegraConsultaRegiao);

                    // When this location is the default held back by SalvarOuAtualizar, the
                    // partner's default is set to the location's idLocal as it stands after the
                    // save. Example: idLocalTemp 5 and a location whose id was 5 before saving
                    // trigger updateLocalPadrao with its saved id. This update runs before the
                    // result check, so it happens even when that save failed.
                    if (idLocalTemp != null && idLocalTemp.Value == vezAntiga)
                        parceiroRep.updateLocalPadrao(parceiro.idParceiro, local.idLocal);

                    // The first failing location stops the method. Writes already made in this
                    // call are not undone here.
                    if (!result.Item1)
                        return result;
                }

                // The location list is dropped here only when there is no contact list. Otherwise
                // it stays in memory until the contact block has finished.
                if (parceiro.listContato == null)
                    parceiro.listLocal = null;
            }

            // The lists below share one pattern. Only items flagged novo, alterado or excluido are
            // visited. Excluded items are deleted by id. The others receive the partner id, plus
            // an id of 0 when new, before SalvarOuAtualizar. The first failure returns its tuple,
            // and the list is then set to null.
            if (parceiro.listArea != null)
            {
                //Salva Área
                foreach (var area in parceiro.listArea.Where(s => s.novo || s.alterado || s.excluido))
                {
                    if (area.excluido)
                        result = RegraArea.Excluir(area.idArea, false);
                    else
                    {
                        area.idParceiro = parceiro.idParceiro;
                        // New areas are passed with id 0, and existing ones keep their id.
                        area.idArea = area.novo ? 0 : area.idArea;
                        result = RegraArea.SalvarOuAtualizar(area, false);
                    }

                    if (!result.Item1)
                        return result;
                }
                // Nulling the list means AlterouRegistros and any repeat call skip these items.
                parceiro.listArea = null;
            }

            if (parceiro.listBemPatrimonial != null)
            {
                //Salva bensPatrimoniais
                foreach (var bemPatrimonial in parceiro.listBemPatrimonial.Where(s => s.novo || s.alterado || s.excluido))
                {
                    // Assets follow the standard pattern: delete by idBemPatrimonial, otherwise
                    // set the partner and reset the id of new items.
                    if (bemPatrimonial.excluido)
                        result = RegraBemPatrimonial.Excluir(bemPatrimonial.idBemPatrimonial, false);
                    else
                    {
                        bemPatrimonial.idParceiro = parceiro.idParceiro;
                        bemPatrimonial.idBemPatrimonial = bemPatrimonial.novo ? 0 : bemPatrimonial.idBemPatrimonial;
                        result = RegraBemPatrimonial.SalvarOuAtualizar(bemPatrimonial, false);
                    }

                    if (!result.Item1)
                        return result;
                }
                parceiro.listBemPatrimonial = null;
            }

            if (parceiro.listConjuge != null)
            {
                //Salva Conjuges
                foreach (var conjuge in parceiro.listConjuge.Where(s => s.novo || s.alterado || s.excluido))
                {
                    // Spouses follow the same pattern, keyed by idConjuge.
                    if (conjuge.excluido)
                        result = RegraConjuge.Excluir(conjuge.idConjuge, false);
                    else
                    {
                        conjuge.idParceiro = parceiro.idParceiro;
                        conjuge.idConjuge = conjuge.novo ? 0 : conjuge.idConjuge;
                        result = RegraConjuge.SalvarOuAtualizar(conjuge, false);
                    }

                    if (!result.Item1)
                        return result;
                }
                parceiro.listConjuge = null;
            }

            if (parceiro.listFilho != null)
            {
                //Salva Filhos
                foreach (var filho in parceiro.listFilho.Where(s => s.novo || s.alterado || s.excluido))
                {
                    if (filho.excluido)
                        result = RegraFilho.Excluir(filho.idFilho, false);
                    else
                    {
                        // Children are linked through idPessoafisica, which receives the partner
                        // id, the same id the physical person row was saved under.
                        filho.idPessoafisica = parceiro.idParceiro;
                        filho.idFilho = filho.novo ? 0 : filho.idFilho;
                        result = RegraFilho.SalvarOuAtualizar(filho, false);
                    }

                    if (!result.Item1)
                        return result;
                }
                parceiro.listFilho = null;
            }

            if (parceiro.listReferencia != null)
            {
                //Salva Referencias comerciais
                foreach (var referencia in parceiro.listReferencia.Where(s => s.novo || s.alterado || s.excluido))
                {
                    // References follow the pattern using their Idreferencia and Idparceiro
                    // fields.
                    if (referencia.excluido)
                        result = RegraReferencias.Excluir(referencia.Idreferencia, false);
                    else
                    {
                        referencia.Idparceiro = parceiro.idParceiro;
                        referencia.Idreferencia = referencia.novo ? 0 : referencia.Idreferencia;
                        result = RegraReferencias.SalvarOuAtualizar(referencia, false);
                    }

                    if (!result.Item1)
                        return result;
                }
                parceiro.listReferencia = null;
            }

            //OBS: A tabela Local pode ser usada pelo Contato também (Financeira),
            //por isso temos que verificar se realmente vamos excluir o Contato e depois a Local (Caso a lista seja nula)
            if (parceiro.listContato != null)
            {
                //Salva Contatos
                foreach (var contato in parceiro.listContato.Where(s => s.novo || s.alterado || s.excluido))
                {
                    // Contacts follow the same pattern, keyed by idContato.
                    if (contato.excluido)
                        result = RegraContato.Excluir(contato.idContato, false);
                    else
                    {
                        contato.idParceiro = parceiro.idParceiro;
                        contato.idContato = contato.novo ? 0 : contato.idContato;
                        result = RegraContato.SalvarOuAtualizar(contato, false);
                    }

                    if (!result.Item1)
                        return result;
                }

                // Locations are dropped together with the contacts; this is the second half of the
                // rule described in the note above this block.
                parceiro.listLocal = null;
                parceiro.listContato = null;
            }

            if (parceiro.listFornecedor != null)
            {
                //Salva fornecedores
                foreach (var fornecedor in parceiro.listFornecedor.Where(s => s.novo || s.alterado || s.excluido))
                {
                    // Suppliers follow the pattern; the id is reset before the partner id is set,
                    // and the two assignments do not depend on each other.
                    if (fornecedor.excluido)
                        result = RegraParceiroFornecedor.Excluir(fornecedor.IDParceiroFornecedor, false);
                    else
                    {
                        fornecedor.IDParceiroFornecedor = fornecedor.novo ? 0 : fornecedor.IDParceiroFornecedor;
                        fornecedor.IDParceiro = parceiro.idParceiro;
                        result = RegraParceiroFornecedor.SalvarOuAtualizar(fornecedor, false);
                    }

                    if (!result.Item1)
                        return result;
                }
                parceiro.listFornecedor = null;
            }

            if (parceiro.listImagem != null)
            {
                //Salva Imagens
                foreach (var image in parceiro.listImagem.Where(s => s.novo || s.alterado || s.excluido))
                {
                    if (image.excluido)
                        result = RegraParceiroImagem.Excluir(image.idParceiroImagem, false);
                    else
                    {
                        // The repository is asked whether this image id is stored. When no row
                        // comes back, the item is forced to novo and its alterado flag cleared, so
                        // an image edited before it was ever stored is saved as new with id 0.
                        if (parceiroRep.GetParceiroImagemPorID(image.idParceiroImagem).Count == 0)
                        {
                            image.novo = true;
                            image.alterado = false;
                        }

                        // New images go in with id 0, and every image saved here gets the partner
                        // id.
                        image.idParceiroImagem = image.novo ? 0 : image.idParceiroImagem;
                        image.idParceiro = parceiro.idParceiro;

                        result = RegraParceiroImagem.SalvarOuAtualizar(image, false);
                    }

                    if (!result.Item1)
                        return result;
                }
                parceiro.listImagem = null;
            }

            if (parceiro.listCanal != null)
            {
                //Salva Canais (Telefone, Email...)
                foreach (var canal in parceiro.listCanal.Where(s => s.novo || s.alterado || s.excluido))
                {
                    if (canal.excluido)
                        result = RegraParceiroCanal.Excluir(canal.idParceiroCanal, false);
                    else
                    {
                        // The same existence check as for images: a channel whose id is not found
                        // is saved as new.
                        if (parceiroRep.GetParceiroCanalPorID(canal.idParceiroCanal).Count == 0)
                        {
                            canal.novo = true;
                            canal.alterado = false;
                        }

                        canal.idParceiroCanal = canal.novo ? 0 : canal.idParceiroCanal;
                        canal.idParceiro = parceiro.idParceiro;

                        result = RegraParceiroCanal.SalvarOuAtualizar(canal, false);
                    }

                    if (!result.Item1)
                        return result;
                }
                parceiro.listCanal = null;
            }

            if (parceiro.listConsultoria != null)
            {
                //Salva Consultorias
                foreach (var consultoria in parceiro.listConsultoria.Where(s => s.novo || s.alterado || s.excluido))
                {
                    if (consultoria.excluido)
                        result = RegraParceiroConsultoria.Excluir(consultoria.idParceiroConsultoria, false);
                    else
                    {
                        // Consultancies use the same existence check, so an id that is not found
                        // is saved as new with id 0.
                        if (parceiroRep.GetParceiroConsultoriaPorID(consultoria.idParceiroConsultoria).Count == 0)
                        {
                            consultoria.novo = true;
                            consultoria.alterado = false;
                        }

                        consultoria.idParceiroConsultoria = consultoria.novo ? 0 : consultoria.idParceiroConsultoria;
                        consultoria.idParceiro = parceiro.idParceiro;

                        result = RegraParceiroConsultoria.SalvarOuAtualizar(consultoria, false);
                    }

                    if (!result.Item1)
                        return result;
                }
                parceiro.listConsultoria = null;
            }

            if (parceiro.listMaquina != null)
            {
                //Salva Máquinas
                foreach (var maquina in parceiro.listMaquina.Where(s => s.novo || s.alterado || s.excluido))
                {
                    // Deleting a machine passes both the machine id and its IDParceiroMaquina.
                    if (maquina.excluido)
                        result = RegraMaquina.Excluir(maquina.idMaquina, maquina.IDParceiroMaquina, false);
                    else
                    {
                        // Unlike the other lists, a new machine's id is not reset; it is passed to
                        // RegraMaquina as it is held.
                        maquina.idParceiro = parceiro.idParceiro;

                        result = RegraMaquina.SalvarOuAtualizar(maquina, false);

                        // A failed machine save returns before that machine's images, hour meters
                        // and monitors are touched.
                        if (!result.Item1)
                            return result;

                        // Images of a saved machine follow the flag pattern. Only the image id is
                        // reset for new ones, and their idMaquina is not assigned in this block.
                        if (maquina.listImagensMaquina != null)
                        {
                            //Salva Imagens da Máquina
                            foreach (var maquinaImagem in maquina.listImagensMaquina.Where(s => s.novo || s.alterado || s.excluido))
                            {
                                // Deleting a machine image passes both its id and its machine id.
                                if (maquinaImagem.excluido)
                                    result = RegraMaquinaImagem.Excluir(maquinaImagem.idMaquinaImagem, maquinaImagem.idMaquina, false);
                                else
                                {
                                    maquinaImagem.idMaquinaImagem = maquinaImagem.novo ? 0 : maquinaImagem.idMaquinaImagem;
                                    
                                    result = RegraMaquinaImagem.SalvarOuAtualizar(maquinaImagem, false);
                                }

                                if (!result.Item1)
                                    return result;
                            }
                        }

                        // Hour meter entries follow the same pattern, keyed by idMaquinaHorimetro.
                        if (maquina.listMaquinaHorimetro != null)
                        {
                            //Salva Horímetro da Máquina
                            foreach (MaquinaHorimetro maquinaHorimetro in maquina.listMaquinaHorimetro.Where(s => s.novo || s.alterado || s.excluido))
                            {
                                if (maquinaHorimetro.excluido)
                                    result = RegraMaquinaHorimetro.Excluir(maquinaHorimetro.idMaquinaHorimetro, false);
                                else
                                {
                                    maquinaHorimetro.idMaquinaHorimetro = maquinaHorimetro.novo ? 0 : maquinaHorimetro.idMaquinaHorimetro;

                                    result = RegraMaquinaHorimetro.SalvarOuAtualizar(maquinaHorimetro, false);
                                }

                                if (!result.Item1)
                                    return result;
                            }
                        }

                        // Each entry of MaquinaSuportaMonitorController.listmaquinaSuportaMonitor
                        // is copied into a new MaquinaSuportaMonitor. The copy is bound to this
                        // machine's idMaquina as it stands after the save and keeps the entry's
                        // own id, product and active flag.
                        if (MaquinaSuportaMonitorController.listmaquinaSuportaMonitor != null)
                        {
                            foreach (MaquinaSuportaMonitor mo in MaquinaSuportaMonitorController.listmaquinaSuportaMonitor)
                            {
                                MaquinaSuportaMonitor maquinaMonitor = new MaquinaSuportaMonitor()
                                {
                                    IDMaquinaSuportaMonitor = mo.IDMaquinaSuportaMonitor,
                                    IdMaquina = maquina.idMaquina,
                                    IDProdutoMonitor = mo.IDProdutoMonitor,
                                    Ativo = mo.Ativo
                                };
                                // A failed monitor save returns (false, null), with no message.
                                if (!maquinaSuportaMonitorDAO.Salvar(maquinaMonitor))
                                    return new Tuple<bool, string>(false, null);
                            }
                        }
                    }

                    // The monitor list is cleared after every machine visited, excluded ones
                    // included. Only the first machine in the loop can receive its entries in one
                    // call, and only when that machine is saved rather than excluded.
                    MaquinaSuportaMonitorController.listmaquinaSuportaMonitor?.Clear();
                    
                    // For an excluded machine this is where the Excluir result is checked. For a
                    // saved one it repeats the check of its last child step.
                    if (!result.Item1)
                        return result;
                }

                // Cleared only after every flagged machine and its children have been written.
                parceiro.listMaquina = null;
            }

            // Partner-machine links: excluded links are deleted by IDParceiroMaquina, and the
            // others are saved with no id reset.
            if (parceiro.listParceiroMaquina != null)
            {
                //Salva ParceiroMaquina
                foreach (var ParceiroMaquina in parceiro.listParceiroMaquina.Where(s => s.novo || s.alterado || s.excluido))
                {
                    if (ParceiroMaquina.excluido)
                        result = RegraMaquina.ExcluirParceiroMaquina(ParceiroMaquina.IDParceiroMaquina, false);
                    else
                    {
                        // A link flagged transferido keeps its current IDParceiro instead of being
                        // reassigned to this partner.
                        if (!ParceiroMaquina.transferido)
                            ParceiroMaquina.IDParceiro = parceiro.idParceiro;
                        
                        result = RegraMaquina.SalvarOuAtualizarParceiroMaquina(ParceiroMaquina,false);
                    }
                    if (!result.Item1)
                        return result;
                }

                // Cleared after the loop like the other lists.
                parceiro.listParceiroMaquina = null;
            }

            if (parceiro.listSocio != null)
            {
                //Salva Sócios
                foreach (var socio in parceiro.listSocio.Where(s => s.novo || s.alterado || s.excluido))
                {
                    if (socio.excluido)
                        result = RegraParceiroSocio.Excluir(socio.idParceiroSocio, false);
                    else
                    {
                        // Partners (socios) use the same existence check as images, channels and
                        // consultancies before saving.
                        if (parceiroRep.GetParceiroSocioPorID(socio.idParceiroSocio).Count == 0)
                        {
                            socio.novo = true;
                            socio.alterado = false;
                        }

                        socio.idParceiroSocio = socio.novo ? 0 : socio.idParceiroSocio;
                        socio.idParceiro = parceiro.idParceiro;

                        result = RegraParceiroSocio.SalvarOuAtualizar(socio, false);
                    }

                    if (!result.Item1)
                        return result;
                }
                parceiro.listSocio = null;
            }

            if (parceiro.listAvalista != null)
            {
                //Salva Avalistas
                foreach (var avalista in parceiro.listAvalista.Where(s => s.novo || s.alterado || s.excluido))
                {
                    // Guarantors follow the standard pattern without any repository existence
                    // check, keyed by IDParceiroAvalista.
                    if (avalista.excluido)
                        result = RegraParceiroAvalista.Excluir(avalista.IDParceiroAvalista, false);
                    else
                    {
                        avalista.IDParceiro = parceiro.idParceiro;
                        avalista.IDParceiroAvalista = avalista.novo ? 0 : avalista.IDParceiroAvalista;

                        result = RegraParceiroAvalista.SalvarOuAtualizar(avalista, false);
                    }

                    if (!result.Item1)
                        return result;
                }
                parceiro.listAvalista = null;
            }

            if (parceiro.listTipoParceiro != null)
            {
                foreach (ParceiroTipoParceiro parceiroTipoParceiro in parceiro.listTipoParceiro.Where(s => s.novo || s.alterado || s.excluido))
                {
                    // Partner types follow the same standard pattern, keyed by
                    // IDParceiroTipoParceiro.
                    if (parceiroTipoParceiro.excluido)
                        result = RegraParceiroTipoParceiro.Excluir(parceiroTipoParceiro.IDParceiroTipoParceiro, false);
                    else
                    {
                        parceiroTipoParceiro.IDParceiro = parceiro.idParceiro;
                        parceiroTipoParceiro.IDParceiroTipoParceiro = parceiroTipoParceiro.novo ? 0 : parceiroTipoParceiro.IDParceiroTipoParceiro;
                        result = RegraParceiroTipoParceiro.SalvarOuAtualizar(parceiroTipoParceiro, false);
                    }

                    if (!result.Item1)
                        return result;
                }

                parceiro.listTipoParceiro = null;
            }

            // Reached only when every visited list was written without a failure.
            return new Tuple<bool, string>(true, null);
        }

        /// <summary>
        /// Reports whether any dependent list of the static parceiro holds an item to write,
        /// returning true at the first one found. Locations count only when novo or alterado; the
        /// other lists also count items flagged excluido. A null list counts as unchanged.
        /// listReceita is checked here, and listParceiroMaquina is not.
        /// </summary>
        public static bool AlterouRegistros()
        {
            if (parceiro.listLocal != null)
                if (parceiro.listLocal.Where(s => s.novo || s.alterado).Count() > 0)
                    return true;

            if (parceiro.listArea != null)
                if (parceiro.listArea.Where(s => s.novo || s.alterado || s.excluido).Count() > 0)
                    return true;

            if (parceiro.listBemPatrimonial != null)
                if (parceiro.listBemPatrimonial.Where(s => s.novo || s.alterado || s.excluido).Count() > 0)
                    return true;

            if (parceiro.listConjuge != null)
                if (parceiro.listConjuge.Where(s => s.novo || s.alterado || s.excluido).Count() > 0)
                    return true;

            if (parceiro.listReferencia != null)
                if (parceiro.listReferencia.Where(s => s.novo || s.alterado || s.excluido).Count() > 0)
                    return true;

            if (parceiro.listFilho != null)
                if (parceiro.listFilho.Where(s => s.novo || s.alterado || s.excluido).Count() > 0)
                    return true;

            if (parceiro.listContato != null)
                if (parceiro.listContato.Where(s => s.novo || s.alterado || s.excluido).Count() > 0)
                    return true;

            // listReceita counts toward the answer even though SalvarOuAtualizarDependentes has no
            // loop that writes it.
            if (parceiro.listReceita != null)
                if (parceiro.listReceita.Where(s => s.novo || s.alterado || s.excluido).Count() > 0)
                    return true;

            if (parceiro.listFornecedor != null)
                if (parceiro.listFornecedor.Where(s => s.novo || s.alterado || s.excluido).Count() > 0)
                    return true;

            if (parceiro.listImagem != null)
                if (parceiro.listImagem.Where(s => s.novo || s.alterado || s.excluido).Count() > 0)
                    return true;

            if (parceiro.listCanal != null)
                if (parceiro.listCanal.Where(s => s.novo || s.alterado || s.excluido).Count() > 0)
                    return true;

            if (parceiro.listConsultoria != null)
                if (parceiro.listConsultoria.Where(s => s.novo || s.alterado || s.excluido).Count() > 0)
                    return true;

            if (parceiro.listMaquina != null)
                if (parceiro.listMaquina.Where(s => s.novo || s.alterado || s.excluido).Count() > 0)
                    return true;

            if (parceiro.listSocio != null)
                if (parceiro.listSocio.Where(s => s.novo || s.alterado || s.excluido).Count() > 0)
                    return true;

            if (parceiro.listAvalista != null)
                if (parceiro.listAvalista.Where(s => s.novo || s.alterado || s.excluido).Count() > 0)
                    return true;

            if (parceiro.listTipoParceiro != null)
                if (parceiro.listTipoParceiro.Where(s => s.novo || s.alterado || s.excluido).Count() > 0)
                    return true;

            // Every list was null or had no flagged item.
            return false;
        }

        /// <summary>
        /// Builds a map from configuration key to value for the label and visibility settings of
        /// the partner and contact phone and e-mail fields. Each key is read with its own
        /// GetConfiguracao call. Naming entries are stored as read, while visibility entries fall
        /// back to "0". Dictionary.Add throws if two of these keys are equal.
        /// </summary>
        public static Dictionary<String, string> GetConfiguracoesCamposParceiro()
        {
            Dictionary<String, string> configuracoesEdicao = new Dictionary<String, string>();
            
            // When GetConfiguracao returns null, the null-conditional access yields null, and that
            // null is stored as the value.
            var nomeEmail = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_NOMENCLATURA_EMAIL)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_NOMENCLATURA_EMAIL, nomeEmail);

            var exibirEmail = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EXIBICAO_EMAIL)?.valor;
            // A null or empty value is stored as "0", so a missing setting reads the same as one
            // stored as "0".
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EXIBICAO_EMAIL, (exibirEmail.IsNullOrEmpty() ? "0" : exibirEmail));

            var nomeTelefoneTrabalho = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_NOMENCLATURA_TELEFONEDETRABALHO)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_NOMENCLATURA_TELEFONEDETRABALHO, nomeTelefoneTrabalho);

            var exibirTelefoneTrabalho = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EXIBICAO_TELEFONEDETRABALHO)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EXIBICAO_TELEFONEDETRABALHO, (exibirTelefoneTrabalho.IsNullOrEmpty() ? "0" : exibirTelefoneTrabalho));

            var exibirOperadoraTelefoneTrabalho = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EXIBICAO_OPERADORADOTELEFONEDETRABALHO)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EXIBICAO_OPERADORADOTELEFONEDETRABALHO, (exibirOperadoraTelefoneTrabalho.IsNullOrEmpty() ? "0" : exibirOperadoraTelefoneTrabalho));

            var nomeTelefoneCelular = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_NOMENCLATURA_TELEFONEDECELULAR)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_NOMENCLATURA_TELEFONEDECELULAR, nomeTelefoneCelular);

            var exibirTelefoneCelular = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EXIBICAO_TELEFONEDECELULAR)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EXIBICAO_TELEFONEDECELULAR, (exibirTelefoneCelular.IsNullOrEmpty() ? "0" : exibirTelefoneCelular));

            var exibirOperadoraTelefoneCelular = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EXIBICAO_OPERADORADOTELEFONEDECELULAR)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EXIBICAO_OPERADORADOTELEFONEDECELULAR, (exibirOperadoraTelefoneCelular.IsNullOrEmpty() ? "0" : exibirOperadoraTelefoneCelular));

            // Keys from here belong to the CONTATO_CVC group and get the same two treatments:
            // names as read, switches defaulting to "0".
            var NomeTelefone = configRep.GetConfiguracao(DCConfiguracao.CONTATO_CVC_NOMENCLATURA_TELEFONE)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.CONTATO_CVC_NOMENCLATURA_TELEFONE, NomeTelefone);

            var ExibirTelefone = configRep.GetConfiguracao(DCConfiguracao.CONTATO_CVC_EXIBICAO_TELEFONE)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.CONTATO_CVC_EXIBICAO_TELEFONE, (ExibirTelefone.IsNullOrEmpty() ? "0" : ExibirTelefone));

            var ExibirOperadoraTelefone = configRep.GetConfiguracao(DCConfiguracao.CONTATO_CVC_EXIBICAO_OPERADORADOTELEFONE)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.CONTATO_CVC_EXIBICAO_OPERADORADOTELEFONE, (ExibirOperadoraTelefone.IsNullOrEmpty() ? "0" : ExibirOperadoraTelefone));

            var NomeTelefoneAlt = configRep.GetConfiguracao(DCConfiguracao.CONTATO_CVC_NOMENCLATURA_TELEFONE_ALT)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.CONTATO_CVC_NOMENCLATURA_TELEFONE_ALT, NomeTelefoneAlt);

            var ExibirTelefoneAlt = configRep.GetConfiguracao(DCConfiguracao.CONTATO_CVC_EXIBICAO_TELEFONE_ALT)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.CONTATO_CVC_EXIBICAO_TELEFONE_ALT, (ExibirTelefoneAlt.IsNullOrEmpty() ? "0" : ExibirTelefoneAlt));

            var ExibirOperadoraTelefoneAlt = configRep.GetConfiguracao(DCConfiguracao.CONTATO_CVC_EXIBICAO_OPERADORADOTELEFONE_ALT)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.CONTATO_CVC_EXIBICAO_OPERADORADOTELEFONE_ALT, (ExibirOperadoraTelefoneAlt.IsNullOrEmpty() ? "0" : ExibirOperadoraTelefoneAlt));

            var NomeCelular = configRep.GetConfiguracao(DCConfiguracao.CONTATO_CVC_NOMENCLATURA_CELULAR)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.CONTATO_CVC_NOMENCLATURA_CELULAR, NomeCelular);

            var ExibirCelular = configRep.GetConfiguracao(DCConfiguracao.CONTATO_CVC_EXIBICAO_CELULAR)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.CONTATO_CVC_EXIBICAO_CELULAR, (ExibirCelular.IsNullOrEmpty() ? "0" : ExibirCelular));

            var ExibirOperadoraCelular = configRep.GetConfiguracao(DCConfiguracao.CONTATO_CVC_EXIBICAO_OPERADORADOCELULAR)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.CONTATO_CVC_EXIBICAO_OPERADORADOCELULAR, (ExibirOperadoraCelular.IsNullOrEmpty() ? "0" : ExibirOperadoraCelular));

            var NomeCelularAlt = configRep.GetConfiguracao(DCConfiguracao.CONTATO_CVC_NOMENCLATURA_CELULAR_ALT)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.CONTATO_CVC_NOMENCLATURA_CELULAR_ALT, NomeCelularAlt);

            var ExibirCelularAlt = configRep.GetConfiguracao(DCConfiguracao.CONTATO_CVC_EXIBICAO_CELULAR_ALT)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.CONTATO_CVC_EXIBICAO_CELULAR_ALT, (ExibirCelularAlt.IsNullOrEmpty() ? "0" : ExibirCelularAlt));

            var ExibirOperadoraCelularAlt = configRep.GetConfiguracao(DCConfiguracao.CONTATO_CVC_EXIBICAO_OPERADORADOCELULAR_ALT)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.CONTATO_CVC_EXIBICAO_OPERADORADOCELULAR_ALT, (ExibirOperadoraCelularAlt.IsNullOrEmpty() ? "0" : ExibirOperadoraCelularAlt));

            var NomeEmailAlt = configRep.GetConfiguracao(DCConfiguracao.CONTATO_CVC_NOMENCLATURA_EMAIL_ALT)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.CONTATO_CVC_NOMENCLATURA_EMAIL_ALT, NomeEmailAlt);

            var ExibirEmailAlt = configRep.GetConfiguracao(DCConfiguracao.CONTATO_CVC_EXIBICAO_EMAIL_ALT)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.CONTATO_CVC_EXIBICAO_EMAIL_ALT, (ExibirEmailAlt.IsNullOrEmpty() ? "0" : ExibirEmailAlt));

            // The legal person phone keys close this map, again with names as read and switches
            // defaulting to "0".
            var nomeTelefonePessoaJuridica = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_NOMENCLATURA_TELEFONE_PESSOAJURIDICA)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_NOMENCLATURA_TELEFONE_PESSOAJURIDICA, nomeTelefonePessoaJuridica);

            var exibirTelefonePessoaJuridica = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EXIBICAO_TELEFONE_PESSOAJURIDICA)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EXIBICAO_TELEFONE_PESSOAJURIDICA, (exibirTelefonePessoaJuridica.IsNullOrEmpty() ? "0" : exibirTelefonePessoaJuridica));

            var exibirOperadoraTelefonePessoaJuridica = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EXIBICAO_OPERADORATELEFONE_PESSOAJURIDICA)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EXIBICAO_OPERADORATELEFONE_PESSOAJURIDICA, (exibirOperadoraTelefonePessoaJuridica.IsNullOrEmpty() ? "0" : exibirOperadoraTelefonePessoaJuridica));

            var nomeTelefoneCelularPessoaJuridica = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_NOMENCLATURA_TELEFONECELULAR_PESSOAJURIDICA)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_NOMENCLATURA_TELEFONECELULAR_PESSOAJURIDICA, nomeTelefoneCelularPessoaJuridica);

            var exibirTelefoneCelularPessoaJuridica = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EXIBICAO_TELEFONECELULAR_PESSOAJURIDICA)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EXIBICAO_TELEFONECELULAR_PESSOAJURIDICA, (exibirTelefoneCelularPessoaJuridica.IsNullOrEmpty() ? "0" : exibirTelefoneCelularPessoaJuridica));

            var exibirOperadoraTelefoneCelularPessoaJuridica = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EXIBICAO_OPERADORATELEFONECELULAR_PESSOAJURIDICA)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EXIBICAO_OPERADORATELEFONECELULAR_PESSOAJURIDICA, (exibirOperadoraTelefoneCelularPessoaJuridica.IsNullOrEmpty() ? "0" : exibirOperadoraTelefoneCelularPessoaJuridica));

            // The keys are the configuration constants themselves, so callers look values up by
            // those same constants.
            return configuracoesEdicao;
        }

        /// <summary>
        /// Builds the map of edit-lock settings for the partner form, its locations and the legal
        /// person phones. Unlike the field map, every value here falls back to "0" when absent or
        /// empty, so no entry is null.
        /// </summary>
        public static Dictionary<String, string> GetConfiguracoesBloqueio()
        {
            Dictionary<String, string> configuracoesEdicao = new Dictionary<String, string>();

            var editarNome = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAONOME)?.valor;
            // Example: a missing name-edit setting stores "0" under PARCEIRO_EDICAONOME, while a
            // stored value is kept as its text.
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAONOME, (editarNome.IsNullOrEmpty() ? "0" : editarNome));

            var editarMatricula = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOMATRICULA)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOMATRICULA, (editarMatricula.IsNullOrEmpty() ? "0" : editarMatricula));

            var editarAtivo = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOATIVO)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOATIVO, (editarAtivo.IsNullOrEmpty() ? "0" : editarAtivo));

            var editarCliente = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOCLIENTE)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOCLIENTE, (editarCliente.IsNullOrEmpty() ? "0" : editarCliente));

            var editarProspect = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOPROSPECT)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOPROSPECT, (editarProspect.IsNullOrEmpty() ? "0" : editarProspect));

            var editarDescricao = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAODESCRICAO)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAODESCRICAO, (editarDescricao.IsNullOrEmpty() ? "0" : editarDescricao));

            var editarEmail = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOEMAIL)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOEMAIL, (editarEmail.IsNullOrEmpty() ? "0" : editarEmail));

            var editarHomePage = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOHOMEPAGE)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOHOMEPAGE, (editarHomePage.IsNullOrEmpty() ? "0" : editarHomePage));

            var editarFacebook = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOFACEBOOK)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOFACEBOOK, (editarFacebook.IsNullOrEmpty() ? "0" : editarFacebook));

            var editarInstagram = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOINSTAGRAM)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOINSTAGRAM, (editarInstagram.IsNullOrEmpty() ? "0" : editarInstagram));

            var editarLinkedin = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOLINKEDIN)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOLINKEDIN, (editarLinkedin.IsNullOrEmpty() ? "0" : editarLinkedin));

            var editarParceiroSuperior = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOPARCEIROSUPERIOR)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOPARCEIROSUPERIOR, (editarParceiroSuperior.IsNullOrEmpty() ? "0" : editarParceiroSuperior));

            var editarUtilizaMaquinasTerceiro = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOUTILIZAMAQUINASTERCEIRO)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOUTILIZAMAQUINASTERCEIRO, (editarUtilizaMaquinasTerceiro.IsNullOrEmpty() ? "0" : editarUtilizaMaquinasTerceiro));

            var editarPrestaMaquinasTerceiro = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOPRESTAMAQUINASTERCEIRO)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOPRESTAMAQUINASTERCEIRO, (editarPrestaMaquinasTerceiro.IsNullOrEmpty() ? "0" : editarPrestaMaquinasTerceiro));

            var editarObservacao = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOOBSERVACAO)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOOBSERVACAO, (editarObservacao.IsNullOrEmpty() ? "0" : editarObservacao));

            var editarTelefoneTrabalho = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOTELEFONETRABALHO)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOTELEFONETRABALHO, (editarTelefoneTrabalho.IsNullOrEmpty() ? "0" : editarTelefoneTrabalho));

            var editarTelefoneOperadoraTrabalho = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOTELEFONEOPERADORATRABALHO)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOTELEFONEOPERADORATRABALHO, (editarTelefoneOperadoraTrabalho.IsNullOrEmpty() ? "0" : editarTelefoneOperadoraTrabalho));

            var editarTelefoneCelular = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOTELEFONECELULAR)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOTELEFONECELULAR, (editarTelefoneCelular.IsNullOrEmpty() ? "0" : editarTelefoneCelular));

            var editarTelefoneOperadoraCelular = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOTELEFONEOPERADORACELULAR)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOTELEFONEOPERADORACELULAR, (editarTelefoneOperadoraCelular.IsNullOrEmpty() ? "0" : editarTelefoneOperadoraCelular));

            /* END - PARCEIRO */

            var editarLocalDescricao = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOLOCALDESCRICAO)?.valor;
            // The location settings start here, with the same "0" default.
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOLOCALDESCRICAO, (editarLocalDescricao.IsNullOrEmpty() ? "0" : editarLocalDescricao));

            var editarLocalCidade = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOLOCALCIDADE)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOLOCALCIDADE, (editarLocalCidade.IsNullOrEmpty() ? "0" : editarLocalCidade));

            var editarLocalAtivo = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOLOCALATIVO)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOLOCALATIVO, (editarLocalAtivo.IsNullOrEmpty() ? "0" : editarLocalAtivo));

            var editarLocalDataEndereco = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOLOCALDATAENDERECO)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOLOCALDATAENDERECO, (editarLocalDataEndereco.IsNullOrEmpty() ? "0" : editarLocalDataEndereco));

            var editarLocalEmail = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOLOCALENDERECO)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOLOCALENDERECO, (editarLocalEmail.IsNullOrEmpty() ? "0" : editarLocalEmail));

            var editarLocalBairro = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOLOCALBAIRRO)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOLOCALBAIRRO, (editarLocalBairro.IsNullOrEmpty() ? "0" : editarLocalBairro));

            var editarLocalCep = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOLOCALCEP)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOLOCALCEP, (editarLocalCep.IsNullOrEmpty() ? "0" : editarLocalCep));

            var editarLocalEmailLocal = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOLOCALEMAIL)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOLOCALEMAIL, (editarLocalEmailLocal.IsNullOrEmpty() ? "0" : editarLocalEmailLocal));

            var editarLocalTelefone = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOLOCALTELEFONE)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOLOCALTELEFONE, (editarLocalTelefone.IsNullOrEmpty() ? "0" : editarLocalTelefone));

            var editarLocalFax = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOLOCALFAX)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOLOCALFAX, (editarLocalFax.IsNullOrEmpty() ? "0" : editarLocalFax));

            var editarLocalLatitudeLongitude = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOLOCALLATITUDELONGITUDE)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOLOCALLATITUDELONGITUDE, (editarLocalLatitudeLongitude.IsNullOrEmpty() ? "0" : editarLocalLatitudeLongitude));

            var editarLocalDocumento = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOLOCALDOCUMENTO)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOLOCALDOCUMENTO, (editarLocalDocumento.IsNullOrEmpty() ? "0" : editarLocalDocumento));

            var editarLocalNEmpregados = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOLOCALNEMPREGADOS)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOLOCALNEMPREGADOS, (editarLocalNEmpregados.IsNullOrEmpty() ? "0" : editarLocalNEmpregados));

            var editarLocalEstadual = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOLOCALESTADUAL)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOLOCALESTADUAL, (editarLocalEstadual.IsNullOrEmpty() ? "0" : editarLocalEstadual));

            var editarLocalMunicipal = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOLOCALMUNICIPAL)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOLOCALMUNICIPAL, (editarLocalMunicipal.IsNullOrEmpty() ? "0" : editarLocalMunicipal));

            var editarLocalFilial = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOLOCALFILIAL)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOLOCALFILIAL, (editarLocalFilial.IsNullOrEmpty() ? "0" : editarLocalFilial));

            var editarLocalLocalReferencia = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOLOCALLOCALREFERENCIA)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOLOCALLOCALREFERENCIA, (editarLocalLocalReferencia.IsNullOrEmpty() ? "0" : editarLocalLocalReferencia));

            var editarLocalLocalCobranca = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOLOCALLOCALCOBRANCA)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOLOCALLOCALCOBRANCA, (editarLocalLocalCobranca.IsNullOrEmpty() ? "0" : editarLocalLocalCobranca));

            var editarLocalFaturamentoEntrega = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOLOCALFATURAMENTOENTREGA)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOLOCALFATURAMENTOENTREGA, (editarLocalFaturamentoEntrega.IsNullOrEmpty() ? "0" : editarLocalFaturamentoEntrega));

            var editarLocalCobranca = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOLOCALCOBRANCA)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOLOCALCOBRANCA, (editarLocalCobranca.IsNullOrEmpty() ? "0" : editarLocalCobranca));

            var editarLocalEditarLocalObs = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOLOCALOBSERVACAO)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOLOCALOBSERVACAO, (editarLocalEditarLocalObs.IsNullOrEmpty() ? "0" : editarLocalEditarLocalObs));

            /*FIM */

            /*TELEFONE PESSOA JURIDICA*/

            var editarTelefone_PessoaJuridica = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOTELEFONE_PESSOAJURIDICA)?.valor;
            // The legal person phone settings complete the lock map.
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOTELEFONE_PESSOAJURIDICA, (editarTelefone_PessoaJuridica.IsNullOrEmpty() ? "0" : editarTelefone_PessoaJuridica));

            var editarTelefoneOperadoraTe_PessoaJuridica = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOOPERADORATELEFONE_PESSOAJURIDICA)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOOPERADORATELEFONE_PESSOAJURIDICA, (editarTelefoneOperadoraTe_PessoaJuridica.IsNullOrEmpty() ? "0" : editarTelefoneOperadoraTe_PessoaJuridica));

            var editarPessoaJuridicaTelefoneCelular = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOTELEFONECELULAR_PESSOAJURIDICA)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOTELEFONECELULAR_PESSOAJURIDICA, (editarPessoaJuridicaTelefoneCelular.IsNullOrEmpty() ? "0" : editarPessoaJuridicaTelefoneCelular));

            var editarPessoaJuridicaTelefoneOperadoraCelular = configRep.GetConfiguracao(DCConfiguracao.PARCEIRO_EDICAOOPERADORATELEFONECELULAR_PESSOAJURIDICA)?.valor;
            configuracoesEdicao.Add(DCConfiguracao.PARCEIRO_EDICAOOPERADORATELEFONECELULAR_PESSOAJURIDICA, (editarPessoaJuridicaTelefoneOperadoraCelular.IsNullOrEmpty() ? "0" : editarPessoaJuridicaTelefoneOperadoraCelular));

            // Each call builds and returns a new dictionary; nothing is cached between calls.
            return configuracoesEdicao;
        }
        #endregion
    }
}
