/*
 * Holds per-session state: the user, the current branch (Filial), region IDs and several units of
 * measure. Assigning Usuario clears the branch, picks a default one through LoadFilialDefault, and
 * then CarregarDemaisDadosContexto loads regions and units from configuration. Assigning Filial
 * reruns only that second load. The user and branch pass-through properties dereference _Usuario
 * or Filial without checks and throw when these are unset; IDFilial returns -1 instead. Unit
 * loading and the parameter-based flags swallow exceptions.
 */
using CRM.DAO.contexto;
using CRM.DAO.dao;
using CRM.DAO.utils;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CRM.DAO.contexto
{
    public class ContextoSessao
    {
        private Usuario _Usuario;

        public Usuario Usuario
        {
            get => _Usuario;
            // The order is required: _Filial is cleared first so a previous user's branch never
            // survives, and CarregarDemaisDadosContexto needs the branch that LoadFilialDefault
            // sets. Assigning null only clears the branch; regions and units keep their previous
            // values.
            set {
                    _Usuario = value;
                    _Filial = null;
                    if (value == null)
                        return;
                    LoadFilialDefault();
                    CarregarDemaisDadosContexto();
                }
        }

		/// <summary>
		/// Picks the branch in this order: the mobile last-branch setting, then the general
		/// last-branch setting, then the lowest IDFilial. A saved branch is used only if it is in
		/// the user's list. Example: the user has branches [5, 3], the mobile setting says 7 and
		/// the general one says 5, so 7 misses and 5 is chosen. With no settings, 3 is chosen.
		/// </summary>
		public void LoadFilialDefault()
		{
			if (_Usuario == null)
				return;

			var daoFilial = new FilialDAO();
			List<Filial> filiais = daoFilial.GetFiliaisDoUsuarioPerfilWeb(_Usuario.IDUsuario);

			// A null result triggers a second lookup through the overload that takes a second
			// argument, passed here as null.
			if (filiais == null)
				filiais = daoFilial.GetFiliaisDoUsuarioPerfilWeb(_Usuario.IDUsuario, null);

			// With no list, _Filial stays null, so the Usuario setter's later load skips regions
			// and units.
			if (filiais == null)
				return;

			var daoConfiguracoes = new ConfiguracoesDAO();
			Configuracao configuracao = daoConfiguracoes.GetConfiguracao(DCConfiguracao.ID_ULTIMA_FILIAL_USUARIO_MOVEL, _Usuario.IDUsuario);

			if (configuracao == null)
				configuracao = daoConfiguracoes.GetConfiguracao(DCConfiguracao.ID_ULTIMA_FILIAL_USUARIO, _Usuario.IDUsuario);

            long primeiraFilial;
            // Lowest ID wins. On an empty list this yields 0, no branch matches, and with no
            // setting there is no fallback, so _Filial stays null.
            if (configuracao == null)
                primeiraFilial = filiais.OrderBy(s => s.IDFilial).Select(s => s.IDFilial).FirstOrDefault();
            else
                primeiraFilial = Convert.ToInt64(configuracao.Valor);

            _Filial = filiais.Where(s => s.IDFilial.Equals(primeiraFilial)).FirstOrDefault();

			// The saved ID is not among the user's branches, so the code retries with the general
			// setting and then falls back to the first branch in list order (not the lowest ID).
			if (configuracao != null && _Filial == null)
			{
				configuracao = daoConfiguracoes.GetConfiguracao(DCConfiguracao.ID_ULTIMA_FILIAL_USUARIO, _Usuario.IDUsuario);

				if (configuracao == null)
				{
					_Filial = filiais.FirstOrDefault();
					return;
				}

				primeiraFilial = Convert.ToInt64(configuracao.Valor);
				_Filial = filiais.Where(s => s.IDFilial.Equals(primeiraFilial)).FirstOrDefault();

				if (_Filial == null)
					_Filial = filiais.FirstOrDefault();
			}

		}

        public string GetCultura()
        {
            // Falls back to pt-BR when the setting or its value is missing.
            return new ConfiguracoesDAO().GetConfiguracao(DCConfiguracao.TRDZ_MOBILE)?.Valor ?? "pt-BR";
        }

        /// <summary>
        /// Runs only when both a user and a branch are set. Each unit sits in its own try block, so
        /// a missing unit, a bad ID or an Int32 overflow leaves that unit at its previous value
        /// without blocking the others.
        /// </summary>
        private void CarregarDemaisDadosContexto()
        {
            if (_Usuario != null && _Filial != null)
            {
                this.IdsRegiaoTRR = new FilialRegiaoDAO().GetRegioesUsuarioFilial(_Usuario.IDUsuario, _Filial.IDFilial);

                // Carrega a Unidade de Medida de Área já verificando na configuração
                try
                {
                    // The unit ID is stored as text in configuration; a missing or empty value
                    // skips this unit.
                    string IDUnidadeMedidaConf = new ConfiguracoesDAO().GetConfiguracao(DCConfiguracao.SEMEADURAAREA)?.Valor;
                    if (!String.IsNullOrEmpty(IDUnidadeMedidaConf))
                    {
                        UnidadeDeMedida und = new UnidadeDeMedidaDAO().Get(Convert.ToInt64(IDUnidadeMedidaConf));
                        if (und != null)
                        {
                            // The setter stores Descricao into Sigla.
                            setUnidadeDeMedidaSemeaduraArea(Convert.ToInt32(und.IDUnidadeDeMedida), und.Descricao);
                        }
                    }
                }
                catch (Exception)
                {
                }

                // Carrega a Unidade de Medida de Produtividade já verificando na configuração
                try
                {
                    string IDUnidadeMedidaConf = new ConfiguracoesDAO().GetConfiguracao(DCConfiguracao.PRODUTIVIDADE)?.Valor;
                    if (!String.IsNullOrEmpty(IDUnidadeMedidaConf))
                    {
                        UnidadeDeMedida und = new UnidadeDeMedidaDAO().Get(Convert.ToInt64(IDUnidadeMedidaConf));
                        if (und != null)
                        {
                            setUnidadeDeMedidaProdutividade(Convert.ToInt32(und.IDUnidadeDeMedida), und.Descricao);
                        }
                    }
                }
                catch (Exception)
                {
                }

                // Carrega a Unidade de Medida de Semeadura já verificando na configuração
                try
                {
                    string IDUnidadeMedidaConf = new ConfiguracoesDAO().GetConfiguracao(DCConfiguracao.SEMEADURA)?.Valor;
                    if (!String.IsNullOrEmpty(IDUnidadeMedidaConf))
                    {
                        UnidadeDeMedida und = new UnidadeDeMedidaDAO().Get(Convert.ToInt64(IDUnidadeMedidaConf));
                        if (und != null)
                        {
                            setUnidadeDeMedidaSemeadura(Convert.ToInt32(und.IDUnidadeDeMedida), und.Descricao);
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
        }
        /// <summary>
        /// These read _Usuario with no null check, so they throw before a user is assigned.
        /// </summary>
        public long IDUsuario { get { return _Usuario.IDUsuario; } }
        public String usuarioLogin { get { return _Usuario.Login; } }
        public String usuarioNome { get { return _Usuario.Nome; } }
        public String usuarioSenha { get { return _Usuario.Senha; } }
        public String usuarioEmail { get { return _Usuario.Email; } }
        public int DBID { get { return _Usuario.DBID; } }

        /// <summary>
        /// This is independent of Usuario; setting it loads nothing.
        /// </summary>
        public Usuario UsuarioLogin { get; set; }

        /// <summary>
        /// Writing this private backing property skips the reload that the public Filial setter
        /// performs.
        /// </summary>
        private Filial _Filial { get; set; }
        /// <summary>
        /// Reloads regions and units for the new branch; assigning null skips that reload and keeps
        /// the old values.
        /// </summary>
        public Filial Filial { get => _Filial; set { _Filial = value; CarregarDemaisDadosContexto(); } }
        /// <summary>
        /// -1 marks no branch and is passed on as-is to the parameter lookups below.
        /// </summary>
        public long IDFilial { get { return Filial != null ? Filial.IDFilial : -1; } }
        /// <summary>
        /// These throw when Filial is null.
        /// </summary>
        public String filialDescricao { get { return Filial.Descricao; } }
        public long IDLocalFilial { get { return Filial.IDLocal; } }
        public long IDEmpresa { get { return Filial.IDEmpresa; } }
        public string empresaNome { get { return Filial.nomeEmpresa; } }
        public long IDGrupoEmpresarial { get { return Filial.IDGrupoEmpresarial; } }
        public string grupoEmpresarialDescricao { get { return ""; } }

        public List<Int64> IdsRegiaoTRR { get; set; }

        public bool exibeCNPJnoLocal()
        {
            try
            {
                // Only an exact "1" enables the option; any exception, including a null value,
                // yields false.
                return (DCParametro.getParameterValue("EXIBIR_CNPJ_LOCAL", IDFilial).Equals("1"));
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool exibeNomeParceiroNoLocal()
        {
            try
            {
                // Same rule as exibeCNPJnoLocal, with an extra false argument passed to the
                // parameter lookup.
                return (DCParametro.getParameterValue("EXIBIR_NOME_PARCEIRO_LOCAL", IDFilial, false).Equals("1"));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /* UNIDADE DE MEDIDA */
        private UnidadeDeMedida unidadeDeMedidaProdutividade = new UnidadeDeMedida();
        /// <summary>
        /// The units start as empty instances, so these getters don't return null. The setters
        /// change the same instance in place, so a reference handed out earlier shows later
        /// updates.
        /// </summary>
        private UnidadeDeMedida unidadeDeMedidaArea = new UnidadeDeMedida();
        private UnidadeDeMedida unidadeDeMedidaSemeadura = new UnidadeDeMedida();
        private UnidadeDeMedida unidadeDeMedidaSemeaduraArea = new UnidadeDeMedida();
        private UnidadeDeMedida unidadeDeMedidaEspacamento = new UnidadeDeMedida();

        /* UNIDADE DE MEDIDA ESPACAMENTO */

        public UnidadeDeMedida getUnidadeDeMedidaEspacamento()
        {
            return unidadeDeMedidaEspacamento;
        }

        /// <summary>
        /// Unlike the three configuration-backed units, nothing in this class calls this setter.
        /// </summary>
        public void setUnidadeDeMedidaEspacamento(int newIdUmArea, String newDescUmArea)
        {
            unidadeDeMedidaEspacamento.IDUnidadeDeMedida = newIdUmArea;
            unidadeDeMedidaEspacamento.Sigla = newDescUmArea;
        }

        /* UNIDADE DE MEDIDA SEMEADURA AREA */
        public void setUnidadeDeMedidaSemeaduraArea(int newIdUmArea, String newDescUmArea)
        {
            unidadeDeMedidaSemeaduraArea.IDUnidadeDeMedida = newIdUmArea;
            unidadeDeMedidaSemeaduraArea.Sigla = newDescUmArea;
        }

        /* UNIDADE DE MEDIDA AREA */
        public UnidadeDeMedida getUnidadeDeMedidaArea()
        {
            // Computed on every call and not cached. It prefers the AREA configuration and
            // otherwise uses the branch's AREA parameter. Unlike the other getters, any failure
            // returns null.
            try
            {
                string IDUnidadeMedidaConf = new ConfiguracoesDAO().GetConfiguracao(DCConfiguracao.AREA)?.Valor;
                if (String.IsNullOrEmpty(IDUnidadeMedidaConf))
                {
                    // An empty parameter throws on purpose so that the catch returns null.
                    if (String.IsNullOrEmpty(DCParametro.getParameterValue("AREA", IDFilial)))
                        throw new Exception();

                    UnidadeDeMedida und = new UnidadeDeMedida
                    {
                        IDUnidadeDeMedida = Convert.ToInt64(DCParametro.getParameterValue("AREA", IDFilial)),
                        Descricao = DCParametro.getParameterDescricao("AREA", IDFilial)
                    };
                    return und;
                }
                else
                {
                    // Descricao comes from the unit's Sigla, looked up with a second argument of
                    // "HA". It is null when that lookup finds nothing.
                    return new UnidadeDeMedida()
                    {
                        IDUnidadeDeMedida = Convert.ToInt64(IDUnidadeMedidaConf),
                        Descricao = new UnidadeDeMedidaDAO().findUnidadeDeMedida(Convert.ToInt64(IDUnidadeMedidaConf), "HA")?.Sigla
                    };
                }
            }
            catch
            {
                return null;
            }
        }

        /* UNIDADE DE MEDIDA PRODUTIVIDADE */
        public UnidadeDeMedida getUnidadeDeMedidaProdutividade()
        {
            return unidadeDeMedidaProdutividade;
        }

        public void setUnidadeDeMedidaProdutividade(int newIdUmProdutividade, String newDescUmProdutividade)
        {
            unidadeDeMedidaProdutividade.IDUnidadeDeMedida = newIdUmProdutividade;
            unidadeDeMedidaProdutividade.Sigla = newDescUmProdutividade;
        }

        /* UNIDADE DE MEDIDA SEMEADURA */
        public UnidadeDeMedida getUnidadeDeMedidaSemeadura()
        {
            return unidadeDeMedidaSemeadura;
        }

        public void setUnidadeDeMedidaSemeadura(int newIdUmArea, String newDescUmArea)
        {
            unidadeDeMedidaSemeadura.IDUnidadeDeMedida = newIdUmArea;
            unidadeDeMedidaSemeadura.Sigla = newDescUmArea;
        }


        /// <summary>
        /// Filled by CarregarDemaisDadosContexto from the SEMEADURAAREA setting.
        /// </summary>
        public UnidadeDeMedida getUnidadeDeMedidaSemeaduraArea()
        {
            return unidadeDeMedidaSemeaduraArea;
        }
    }
}
