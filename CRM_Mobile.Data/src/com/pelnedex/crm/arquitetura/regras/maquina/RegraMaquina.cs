/*
 * Business rules for a partner's machines. Product classes are walked up their hierarchy and
 * mapped to the group, brand, line and family levels named by configuration. Machines and their
 * partner links are saved either through the repositories or into the in-memory partner held in
 * RegraParceiro.parceiro, which the emMemoria paths read and rewrite. Cloning, write-off and
 * transfer reuse SalvarOuAtualizar and SalvarOuAtualizarParceiroMaquina with emMemoria true, so
 * they only change those in-memory lists. Level configuration is cached in static fields until
 * limpaDadosEstaticos clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.domain.classeproduto;
using com.pelnedex.crm.domain.maquina;
using com.pelnedex.crm.domain.maquinaimagem;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using CRM_Mobile.Domain;
using com.pelnedex.crm.arquitetura.repository.maquina;
using com.pelnedex.crm.arquitetura.repository.maquinaimagem;
using com.pelnedex.crm.arquitetura.regras.maquina;
using com.pelnedex.crm.domain.aplicacaoequipamento;
using com.pelnedex.crm.domain.maquinaaplicacaoequipamento;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.maquina;
using CRM_Mobile.Data.com.pelnedex.arquitetura.regras.maquinahorimetro;
using com.pelnedex.crm.arquitetura.repository.classeproduto;

namespace com.pelnedex.crm.arquitetura.regras.maquina
{
    public class RegraMaquina
    {
        #region Atributos
        /// <summary>
        /// Repository singletons shared by every static method of the class; all reads and writes
        /// that bypass the in-memory partner go through them.
        /// </summary>
        static MaquinaRepository maquinaDAO = MaquinaRepository.Instance;
        static MaquinaImagemRepository maquinaImagemDAO = MaquinaImagemRepository.Instance;
        static ParceiroMaquinaRepository parceiroMaquinaDAO = ParceiroMaquinaRepository.Instance;
        static MaquinaAplicacaoEquipamentoRepository maquinaAplicacaoDAO = MaquinaAplicacaoEquipamentoRepository.Instance;
        static MaquinaSuportaMonitorRepository maquinaSuportaMonitorDAO = MaquinaSuportaMonitorRepository.Instance;
        static ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;
        static ClasseProdutoRepository classeProdutoDAO = ClasseProdutoRepository.Instance;
        public static Maquina maquina = new Maquina();
        /// <summary>
        /// Caches for the four level settings, filled lazily by the matching properties below and
        /// reset by limpaDadosEstaticos. A lookup that returns null is not cached, so it is
        /// repeated on the next access.
        /// </summary>
        private static Configuracao _NIVEL_MAQUINA_GRUPO = null;
        private static Configuracao _NIVEL_MAQUINA_MARCA = null;
        private static Configuracao _NIVEL_MAQUINA_LINHA = null;
        private static Configuracao _NIVEL_MAQUINA_FAMILIA = null;
        #endregion
        #region PROPRIEDADES
        /// <summary>
        /// Number of levels in the product-class hierarchy. It is read from configuration on every
        /// access and is not cached. If the setting is missing or empty, it falls back to 4 when a
        /// family level is configured and to 3 otherwise.
        /// </summary>
        private static int NUMERO_NIVEIS_CLASSES
        {
            get
            {
                // The null check and the IsNullOrEmpty check below overlap. Together they make
                // sure Convert.ToInt32 only receives a non-empty string, which it may still reject
                // if the string is not numeric.
                var numeroNiveis = configuracaoDAO.GetConfiguracao(DCConfiguracao.NUMERO_NIVEIS_CLASSES);
                if (numeroNiveis?.valor != null && !String.IsNullOrEmpty(numeroNiveis?.valor))
                {
                    return Convert.ToInt32(numeroNiveis?.valor);
                }
                return NIVEL_MAQUINA_FAMILIA != null ? 4 : 3;
            }
        }
        
        private static Configuracao NIVEL_MAQUINA_GRUPO
        {
            get
            {
                if (_NIVEL_MAQUINA_GRUPO == null)
                {
                    _NIVEL_MAQUINA_GRUPO = configuracaoDAO.GetConfiguracao(DCConfiguracao.NIVEL_MAQUINA_GRUPO);
                }
                return _NIVEL_MAQUINA_GRUPO;
            }
        }
        /// <summary>
        /// One-based position of the group level in the top-down class chain built by
        /// GetClasseDeProduto. It is null when the setting does not exist. A setting whose value is
        /// null converts to 0, which later becomes index -1 and resolves to no class.
        /// </summary>
        public static int? nivelGrupo
        {
            get
            {
                return NIVEL_MAQUINA_GRUPO != null ? Convert.ToInt32(NIVEL_MAQUINA_GRUPO?.valor) : (int?)null;
            }
        }
        private static Configuracao NIVEL_MAQUINA_MARCA
        {
            get
            {
                if (_NIVEL_MAQUINA_MARCA == null)
                {
                    _NIVEL_MAQUINA_MARCA = configuracaoDAO.GetConfiguracao(DCConfiguracao.NIVEL_MAQUINA_MARCA);
                }
                return _NIVEL_MAQUINA_MARCA;
            }
        }
        /// <summary>
        /// One-based position of the brand level in the top-down class chain. It follows the same
        /// null and zero rules as nivelGrupo.
        /// </summary>
        public static int? nivelMarca
        {
            get
            {
                return NIVEL_MAQUINA_MARCA != null ? Convert.ToInt32(NIVEL_MAQUINA_MARCA?.valor) : (int?)null;
            }
        }
        private static Configuracao NIVEL_MAQUINA_LINHA
        {
            get
            {
                if (_NIVEL_MAQUINA_LINHA == null)
                {
                    _NIVEL_MAQUINA_LINHA = configuracaoDAO.GetConfiguracao(DCConfiguracao.NIVEL_MAQUINA_LINHA);
                }
                return _NIVEL_MAQUINA_LINHA;
            }
        }
        /// <summary>
        /// One-based position of the line level in the top-down class chain. It follows the same
        /// null and zero rules as nivelGrupo.
        /// </summary>
        public static int? nivelLinha
        {
            get
            {
                return NIVEL_MAQUINA_LINHA != null ? Convert.ToInt32(NIVEL_MAQUINA_LINHA?.valor) : (int?)null;
            }
        }
        private static Configuracao NIVEL_MAQUINA_FAMILIA
        {
            get
            {
                if (_NIVEL_MAQUINA_FAMILIA == null)
                {
                    _NIVEL_MAQUINA_FAMILIA = configuracaoDAO.GetConfiguracao(DCConfiguracao.NIVEL_MAQUINA_FAMILIA);
                }
                return _NIVEL_MAQUINA_FAMILIA;
            }
        }
        /// <summary>
        /// One-based position of the family level. It is null unless the setting exists with a
        /// non-empty value and the hierarchy has at least 4 levels. With NUMERO_NIVEIS_CLASSES set
        /// to 3, a configured family level is therefore ignored.
        /// </summary>
        public static int? nivelFamilia
        {
            get
            {                
                if (NIVEL_MAQUINA_FAMILIA == null || String.IsNullOrEmpty(NIVEL_MAQUINA_FAMILIA.valor)) {return null;}
                if (NUMERO_NIVEIS_CLASSES < 4){ return null;}
                return NIVEL_MAQUINA_FAMILIA != null ? Convert.ToInt32(NIVEL_MAQUINA_FAMILIA.valor) : (int?)null;
            }
        }
        /// <summary>
        /// Asks the class repository whether power is mandatory for the given product's class and
        /// passes its answer through unchanged.
        /// </summary>
        public static async Task<bool> IsPotenciaObrigatoria(long? IDProduto)
        {
           return await classeProdutoDAO.GetPotenciaObrigatoriaClasseProduto(IDProduto);
        }


        #endregion
        #region Metodos Publicos

        /// <summary>
        /// Walks from the given class, or from the given product's class, up through each superior
        /// class, then picks the classes at the configured group, brand, line and family positions.
        /// It always returns a list of four entries in that order, and any entry may be null.
        /// </summary>
        public static List<ClasseProduto> GetClasseDeProduto(long? IDClasseProduto, long? IDProduto = null)
        {
            List<ClasseProduto> classes = new List<ClasseProduto>();
            List<ClasseProduto> c = new List<ClasseProduto>();
            List<string> temp = new List<string>();
            bool repetido = false;
            do
            {
                // The first call may use IDProduto to find the starting class. After that, the
                // walk continues only by class ID, so IDProduto is cleared.
                c = classeProdutoDAO.GetClasseDeProdutoSuperior(IDClasseProduto, IDProduto);
                if (c == null || c.Count == 0) break;
                IDClasseProduto = c[0].idClasseProduto;
                IDProduto = null;
                // Guards the walk against a chain that loops: it stops once a description repeats.
                // The repeated class is still added before the break, so for a chain A, B, A the
                // list holds A, B, A.
                for (int i = 0; i < temp.Count; i++)
                {
                    if (temp[i] == c[0].descricao)
                    {
                        repetido = true;
                        break;
                    }
                }
                ClasseProduto classe = new ClasseProduto();
                classe.idClasseProduto = Convert.ToInt32(IDClasseProduto);
                classe.descricao = c[0].descricao;
                classes.Add(classe);
                temp.Add(classe.descricao);
                if (repetido) break;
            } while (true);

            // The repository walk collects classes from the most specific class up to the top.
            // Reversing the list puts the top-most class at index 0, which is what the one-based
            // level numbers expect.
            classes.Reverse();

            ClasseProduto classeGrupo = null;
            try
            {
                // A null level makes the (int) cast throw, and a level beyond the chain length
                // throws out of range; both cases leave the slot null. For example, with 3 classes
                // and a group level of 1 this takes classes[0], while a family level of 4 gives
                // index 3, which is out of range, so the family slot is null.
                classeGrupo = classes[(int)nivelGrupo - 1];
            }
            catch
            {
                classeGrupo = null;
            }

            ClasseProduto classeMarca = null;
            try {
                // Same index rule as the group slot, using the brand level.
                classeMarca = classes[(int)nivelMarca - 1];
            }
            catch
            {
                classeMarca = null;
            }

            ClasseProduto classeLinha = null;
            try
            {
                // Same index rule as the group slot, using the line level.
                classeLinha = classes[(int)nivelLinha - 1];
            }
            catch
            {
                classeLinha = null;
            }

            ClasseProduto classeFamilia = null;
            try
            {
                // Same index rule as the group slot, using nivelFamilia, which is already null
                // when fewer than 4 levels are configured.
                classeFamilia = classes[(int)nivelFamilia - 1];
            }
            catch
            {
                classeFamilia = null;
            }

            return new List<ClasseProduto>() { classeGrupo, classeMarca, classeLinha, classeFamilia };
        }

        /// <summary>
        /// Drops the cached level settings so the next property access reads configuration again.
        /// NUMERO_NIVEIS_CLASSES is not cached and needs no reset.
        /// </summary>
        public static void limpaDadosEstaticos()
        {
            _NIVEL_MAQUINA_GRUPO = null;
            _NIVEL_MAQUINA_MARCA = null;
            _NIVEL_MAQUINA_LINHA = null;
            _NIVEL_MAQUINA_FAMILIA = null;
        }

        /// <summary>
        /// Async counterpart of GetClasseDeProduto with the same reverse-and-index mapping into
        /// four slots. The walk has no repeated-description check; it ends only when the repository
        /// returns null or an empty list.
        /// </summary>
        public async static Task<List<ClasseProduto>> GetClasseProdutoAsync(long? IDClasseProduto, long? IDProduto = null)
        {
            List<ClasseProduto> classes = new List<ClasseProduto>();
            List<ClasseProduto> c = new List<ClasseProduto>();
            while (true)
            {
                c = await classeProdutoDAO.GetClasseDeProdutoSuperiorAsync(IDClasseProduto, IDProduto);
                if (c == null || c.Count == 0) break;
                IDClasseProduto = c[0].idClasseProduto;
                IDProduto = null;
                ClasseProduto classe = new ClasseProduto();
                classe.idClasseProduto = Convert.ToInt32(IDClasseProduto);
                classe.descricao = c[0].descricao;
                classes.Add(classe);
            }
            classes.Reverse();

            ClasseProduto classeGrupo = null;
            try
            {
                classeGrupo = classes[(int)nivelGrupo - 1];
            }
            catch
            {
                classeGrupo = null;
            }

            ClasseProduto classeMarca = null;
            try {
                classeMarca = classes[(int)nivelMarca - 1];
            }
            catch
            {
                classeMarca = null;
            }

            ClasseProduto classeLinha = null;
            try
            {
                classeLinha = classes[(int)nivelLinha - 1];
            }
            catch
            {
                classeLinha = null;
            }

            ClasseProduto classeFamilia = null;
            try
            {
                classeFamilia = classes[(int)nivelFamilia - 1];
            }
            catch
            {
                classeFamilia = null;
            }

            return new List<ClasseProduto>() { classeGrupo, classeMarca, classeLinha, classeFamilia };
        }

        /// <summary>
        /// Saves a machine. With emMemoria false it writes the machine and its application links
        /// through the repositories. With emMemoria true it merges the machine into
        /// RegraParceiro.parceiro.listMaquina and keeps its current partner link in step. Any
        /// exception is reported through DCUtils.EnviaInsights and returned as false with the
        /// exception message.
        /// </summary>
        public static Tuple<bool, string> SalvarOuAtualizar(Maquina maquina, bool emMemoria = false)
        {
            try
            {
                if (!emMemoria)
                {
                    maquinaDAO.Salvar(maquina);
                    // A machine with exactly one application gets that application selected, so
                    // the following loop always creates a link for it.
                    if (maquina.listAplicacaoEquipamento.Count == 1)
                    {
                        maquina.listAplicacaoEquipamento.FirstOrDefault().Checked = true;
                    }
                    foreach (AplicacaoEquipamento aplicacao in maquina.listAplicacaoEquipamento)
                    {
                        if (aplicacao.Checked)
                        {
                            MaquinaAplicacaoEquipamento machApp = new MaquinaAplicacaoEquipamento();
                            // Each link gets a fresh ID from DralaTra under the
                            // MAQUINAAPLICACAOEQUIPAMENTO key. A failed save stops the method at
                            // once and returns false with no message; any links saved earlier in
                            // the loop remain saved.
                            machApp.idMaquinaAplicacaoEquipamento = DralaTra.getInstance().getNextID("MAQUINAAPLICACAOEQUIPAMENTO");
                            machApp.idMaquina = maquina.idMaquina;
                            machApp.idAplicacaoEquipamento = aplicacao.Id;
                            
                            if (!maquinaAplicacaoDAO.Salvar(machApp)) return new Tuple<bool, string>(false, null);
                        }
                    }

                    // Existing links carry their own state flags. Those marked excluido are
                    // deleted; the rest are saved only when marked novo or alterado, and unchanged
                    // links are left alone.
                    foreach (var machApp in maquina.listMaquinaAplicacaoEquipamento)
                    {
                        if (machApp.excluido)
                        {
                            RegraMaquinaAplicacao.Excluir(machApp.idMaquinaAplicacaoEquipamento);
                        }
                        else
                        {
                            if (machApp.novo || machApp.alterado)
                            {
                                RegraMaquinaAplicacao.SalvarOuAtualizar(machApp);
                            }
                        }
                    }

                }
                else
                {
                    if (RegraParceiro.parceiro.listMaquina == null) RegraParceiro.parceiro.listMaquina = new List<Maquina>();
                    // This query is lazy. It runs at Count() below, before the machine is added,
                    // so it reflects only machines that were already in the list.
                    var m = RegraParceiro.parceiro.listMaquina.Where(o => o.idMaquina == maquina.idMaquina);

                    // An idMaquina of -1 marks a machine that has not been registered yet,
                    // whatever its novo flag says.
                    if (maquina.idMaquina == -1)
                        maquina.novo = true;

                    if (maquina.novo)
                    {
                        // A new machine that is not yet listed gets a new ID, is added, and opens
                        // a partner link valid from today with no end date. The method returns
                        // right after that. A new machine whose ID is already listed falls through
                        // to the replace path below.
                        if (m == null || m.Count() <= 0)
                        {
                            maquina.idMaquina = DralaTra.getInstance().getNextID("MAQUINA");
                            maquina.alterado = false;
                            maquina.excluido = false;
                            RegraParceiro.parceiro.listMaquina.Add(maquina);
                            var parceiroMaquina = new ParceiroMaquina()
                            {
                                IDParceiroMaquina = DralaTra.getInstance().getNextID("PARCEIROMAQUINA"),
                                IDMaquina = maquina.idMaquina,
                                IDParceiro = maquina.idParceiro,
                                IDLocal = maquina.idLocal,
                                DataInicioVigencia = Contexto.Instance.DataHoraAtual.Date,
                                DataFimVigencia = null,
                                MotivoBaixa = null,
                                novo = true,
                                alterado = false,
                                excluido = false
                            };
                            if (!SalvarOuAtualizarParceiroMaquina(parceiroMaquina, emMemoria).Item1)
                                throw new Exception("Não foi possível Salvar ou Atualizar o registro de ParceiroMaquina.");
                            return new Tuple<bool, string>(true, null);
                        }
                    }
                    // Replace path: the entry with the same ID is removed and this instance is
                    // added in its place, then the list is re-sorted by idMaquina. A machine
                    // already flagged novo keeps that flag, so a later save still treats it as an
                    // insert.
                    if (!maquina.novo) maquina.alterado = true;
                    maquina.excluido = false;
                    RegraParceiro.parceiro.listMaquina.Remove(
                        RegraParceiro.parceiro.listMaquina.Where(s => s.idMaquina == maquina.idMaquina).FirstOrDefault()
                        );
                    RegraParceiro.parceiro.listMaquina.Add(maquina);
                    RegraParceiro.parceiro.listMaquina = RegraParceiro.parceiro.listMaquina.OrderBy(s => s.idMaquina).ToList();

                    // The current valid partner link is updated to the machine's location. It is
                    // saved back through the in-memory replace logic, which marks it alterado
                    // unless it is still new.
                    var parceiroMaquinaAtual = RegraParceiro.parceiro.listParceiroMaquina.Where(s => s.IDMaquina == maquina.idMaquina && s.Vigente).FirstOrDefault();
                    parceiroMaquinaAtual.IDLocal = maquina.idLocal;
                    if (!parceiroMaquinaAtual.novo) parceiroMaquinaAtual.alterado = true;
                    parceiroMaquinaAtual.excluido = false;

                    if (!SalvarOuAtualizarParceiroMaquina(parceiroMaquinaAtual, emMemoria).Item1)
                        throw new Exception("Não foi possível Salvar ou Atualizar o registro de ParceiroMaquina.");
                }
                return new Tuple<bool, string>(true, null);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, ex.Message);
            }
        }

        /// <summary>
        /// Creates Quantidade copies of a listed machine in the in-memory partner, copying the
        /// source machine's images onto each copy. A Quantidade of 0 or less creates nothing and
        /// returns true.
        /// </summary>
        public static Tuple<bool, string> ClonarMaquina(long IDMaquina, int Quantidade)
        {
            var Maquina = RegraParceiro.parceiro.listMaquina.Where(s => s.idMaquina == IDMaquina).FirstOrDefault();
            // Images are loaded once, from the repository for the source machine's ID, and reused
            // for every copy.
            var maquinasImg = maquinaImagemDAO.GetMaquinaImagemsPorID(IDMaquina);

            for (decimal i = 0; i < Quantidade; i++)
            {
                // Every clone is flagged novo with a validity starting today. Because
                // SalvarOuAtualizar assigns a new MAQUINA ID to a new machine it does not find in
                // the list, the ID drawn in this initializer is replaced there, and
                // clone.idMaquina holds the final ID afterwards.
                var clone = new Maquina()
                {
                    idMaquina = DralaTra.getInstance().getNextID("MAQUINA"),
                    idProduto = Maquina.idProduto,
                    idParceiro = Maquina.idParceiro,
                    ano = Maquina.ano,
                    potencia = Maquina.potencia,
                    chassi = Maquina.chassi,
                    horimetro = Maquina.horimetro,
                    valor = Maquina.valor,
                    produto = Maquina.produto,
                    idLocal = Maquina.idLocal,
                    observacao = Maquina.observacao,
                    local_descricao = Maquina.local_descricao,
                    DataInicioVigencia = Contexto.Instance.DataHoraAtual.Date,
                    DataFimVigencia = null,
                    novo = true,
                    alterado = false,
                    excluido = false,
                };

                var rersult = SalvarOuAtualizar(clone, true);
                // The first failed save stops cloning. Copies already added stay in the in-memory
                // list.
                if (!rersult.Item1) return rersult;

                // For the first copied image the clone's image list is started fresh. Further
                // images are appended to it, so a source with no images leaves the clone's list
                // untouched.
                int j = 0;
                foreach (MaquinaImagem imgFoto in maquinasImg)
                {
                    MaquinaImagem maquinaImagem = new MaquinaImagem();
                    // Each image copy gets its own MAQUINAIMAGEM ID and is flagged novo. It is
                    // only attached to the in-memory clone; nothing here writes it to the
                    // repository.
                    maquinaImagem.idMaquinaImagem = DralaTra.getInstance().getNextID("MAQUINAIMAGEM");
                    maquinaImagem.idMaquina = clone.idMaquina;
                    maquinaImagem.imagem = imgFoto.imagem;
                    maquinaImagem.imagemNome = imgFoto.imagemNome;
                    maquinaImagem.observacao = imgFoto.observacao;
                    maquinaImagem.novo = true;
                    maquinaImagem.alterado = false;
                    maquinaImagem.excluido = false;
                    if (j == 0)
                    {
                        RegraParceiro.parceiro.listMaquina.Where(s => s.idMaquina == clone.idMaquina).FirstOrDefault().listImagensMaquina = new List<MaquinaImagem>();
                    }
                    RegraParceiro.parceiro.listMaquina.Where(s => s.idMaquina == clone.idMaquina).FirstOrDefault().listImagensMaquina.Add(maquinaImagem);
                    j++;
                }

            }
            return new Tuple<bool, string>(true, null);
        }

        /// <summary>
        /// Deletes a machine. With emMemoria false, a machine that does not exist in the repository
        /// counts as successfully deleted. With emMemoria true, the listed machine is only flagged
        /// excluido and stays in the list. Whenever the result is false, the message is "Registro
        /// não encontrado".
        /// </summary>
        public static Tuple<bool, string> Excluir(long idMaquina, long IDParceiroMaquina, bool emMemoria = false)

        {
            try
            {
                bool Retorno = false;
                if (!emMemoria)
                {
                    if (maquinaDAO.Existe(idMaquina))
                    {
                        Retorno = maquinaDAO.Excluir(idMaquina, IDParceiroMaquina);
                    }
                    else
                    {
                        Retorno = true;
                    }
                }
                else
                {
                    if (RegraParceiro.parceiro.listMaquina != null)
                    {
                        var Maquina = RegraParceiro.parceiro.listMaquina.Where(s => s.idMaquina == idMaquina).FirstOrDefault();
                        Retorno = Maquina != null;
                        if (Retorno) Maquina.excluido = true;
                    }
                }
                return new Tuple<bool, string>(Retorno, !Retorno ? "Registro não encontrado" : null);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir");
                return new Tuple<bool, string>(false, ex.Message);
            }
        }

        /// <summary>
        /// Writes off the valid machine and ends its current partner link, working only on the
        /// in-memory partner. When a destination partner is given, it also opens a link to that
        /// partner, marked transferido. Any missing list or missing valid record returns false with
        /// "Registro não encontrado".
        /// </summary>
        public static Tuple<bool, string> BaixarMaquina(long IDMaquina, long? IDParceiroDestino, long? IDLocalDestino, DateTime dataBaixa, string motivoBaixa)
        {
            try
            {
                bool Retorno = false;
                if (RegraParceiro.parceiro.listMaquina == null) return new Tuple<bool, string>(Retorno, !Retorno ? "Registro não encontrado" : null);
                var Maquina = RegraParceiro.parceiro.listMaquina.Where(s => s.idMaquina == IDMaquina && s.Vigente).FirstOrDefault();
                if (Maquina == null) return new Tuple<bool, string>(Retorno, !Retorno ? "Registro não encontrado" : null);

                // Validity ends the day before the write-off date, at midnight. For example, a
                // dataBaixa of the 10th at 15:00 gives a DataFimVigencia of the 9th at 00:00.
                Maquina.DataFimVigencia = dataBaixa.Date.AddDays(-1);
                Maquina.novo = false;
                Maquina.alterado = true;
                Maquina.excluido = false;

                var result = SalvarOuAtualizar(Maquina, true);
                if (!result.Item1) return result;

                // Once the machine has been saved, a missing partner link returns failure but does
                // not undo the machine's new end date.
                if (RegraParceiro.parceiro.listParceiroMaquina == null) return new Tuple<bool, string>(Retorno, !Retorno ? "Registro não encontrado" : null);
                var ParceiroMaquina = RegraParceiro.parceiro.listParceiroMaquina.Where(s => s.IDMaquina == IDMaquina && s.Vigente).FirstOrDefault();
                if (ParceiroMaquina == null) return new Tuple<bool, string>(Retorno, !Retorno ? "Registro não encontrado" : null);

                // The old link ends on the same day as the machine and records the write-off
                // reason. Its transferido flag is cleared because this link is the one being
                // closed.
                ParceiroMaquina.DataFimVigencia = dataBaixa.Date.AddDays(-1);
                ParceiroMaquina.MotivoBaixa = motivoBaixa;
                ParceiroMaquina.novo = false;
                ParceiroMaquina.alterado = true;
                ParceiroMaquina.excluido = false;
                ParceiroMaquina.transferido = false;

                result = SalvarOuAtualizarParceiroMaquina(ParceiroMaquina, true);
                if (!result.Item1) return result;

                // The transfer link starts on the write-off date itself, the day after the old
                // link ends, so there is no gap between the two links. The destination location is
                // cast directly from IDLocalDestino.
                if ((IDParceiroDestino.HasValue))
                {
                    var parceiroMaquina = new ParceiroMaquina()
                    {
                        IDParceiroMaquina = DralaTra.getInstance().getNextID("PARCEIROMAQUINA"),
                        IDMaquina = IDMaquina,
                        IDParceiro = (long)IDParceiroDestino,
                        IDLocal = (long)IDLocalDestino,
                        DataInicioVigencia = dataBaixa.Date,
                        DataFimVigencia = null,
                        MotivoBaixa = null,
                        novo = true,
                        alterado = false,
                        excluido = false,
                        transferido = true,
                    };
                    result = SalvarOuAtualizarParceiroMaquina(parceiroMaquina, true);
                    if (!result.Item1) return result;
                }

                return new Tuple<bool, string>(true, null);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método BaixarMaquina");
                return new Tuple<bool, string>(false, ex.Message);
            }
        }

        /// <summary>
        /// Saves a partner-machine link. With emMemoria false it goes through the repository. With
        /// emMemoria true it is inserted into, or replaced in,
        /// RegraParceiro.parceiro.listParceiroMaquina, which is created first if it is null.
        /// </summary>
        public static Tuple<bool, string> SalvarOuAtualizarParceiroMaquina(ParceiroMaquina parceiroMaquina, bool emMemoria = false)
        {
            try
            {
                if (!emMemoria)
                {
                    parceiroMaquinaDAO.Salvar(parceiroMaquina);
                }
                else
                {
                    if (RegraParceiro.parceiro.listParceiroMaquina == null) RegraParceiro.parceiro.listParceiroMaquina = new List<ParceiroMaquina>();
                    // A record is inserted only when it is flagged novo and its ID is not yet
                    // listed. A novo record whose ID is already present takes the replace path,
                    // keeps its novo flag and is not marked alterado.
                    if (parceiroMaquina.novo && RegraParceiro.parceiro.listParceiroMaquina.Where(s => s.IDParceiroMaquina == parceiroMaquina.IDParceiroMaquina).Count() == 0)
                    {
                        parceiroMaquina.alterado = false;
                        parceiroMaquina.excluido = false;
                        RegraParceiro.parceiro.listParceiroMaquina.Add(parceiroMaquina);
                    }
                    else
                    {
                        if (!parceiroMaquina.novo) parceiroMaquina.alterado = true;
                        parceiroMaquina.excluido = false;
                        RegraParceiro.parceiro.listParceiroMaquina.Remove(
                            RegraParceiro.parceiro.listParceiroMaquina.Where(s => s.IDParceiroMaquina == parceiroMaquina.IDParceiroMaquina).FirstOrDefault()
                            );
                        RegraParceiro.parceiro.listParceiroMaquina.Add(parceiroMaquina);
                        // After a replace, the list is re-sorted by IDParceiroMaquina, so the
                        // replaced record does not stay at the end of the list.
                        RegraParceiro.parceiro.listParceiroMaquina = RegraParceiro.parceiro.listParceiroMaquina.OrderBy(s => s.IDParceiroMaquina).ToList();
                    }
                }
                return new Tuple<bool, string>(true, null);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, ex.Message);
            }
        }

        /// <summary>
        /// Deletes a partner-machine link. With emMemoria false the repository result is returned
        /// as is. With emMemoria true the link is only flagged excluido and stays in the list. A
        /// false result carries "Registro não encontrado".
        /// </summary>
        public static Tuple<bool, string> ExcluirParceiroMaquina(long idParceiroMaquina, bool emMemoria = false)
        {
            try
            {
                string mensagemErro = "Registro não encontrado";
                bool Retorno = false;
                if (!emMemoria)
                {
                    Retorno = parceiroMaquinaDAO.Excluir(idParceiroMaquina);
                }
                else
                {
                    var ParceiroMaquina = RegraParceiro.parceiro.listParceiroMaquina.Where(s => s.IDParceiroMaquina == idParceiroMaquina).FirstOrDefault();
                    if (ParceiroMaquina != null)
                    {
                        Retorno = ParceiroMaquina != null;
                        if (Retorno) ParceiroMaquina.excluido = true;
                    }
                }
                return new Tuple<bool, string>(Retorno, !Retorno ? mensagemErro : null);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir");
                return new Tuple<bool, string>(false, ex.Message);
            }
        }
        #endregion

    }
}
