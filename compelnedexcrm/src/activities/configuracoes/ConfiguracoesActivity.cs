/*
 * Lets the user switch the active company and branch and stores that choice in the app-wide
 * context. OnCreate shows the company and branch currently held in context. Choosing a company
 * clears the held branch, and the branch selector lists branches of whichever company is currently
 * held. The Gravar menu item validates the form, saves the branch id as a configuration value when
 * it changed, writes the company and branch into MobileContext, refreshes context-derived data and
 * product processing, then closes with Result.Ok.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.activities.sincronizacao;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.filial;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.domain.empresa;
using com.pelnedex.crm.domain.filial;
using com.pelnedex.crm.utils;
using CRM.DAO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.activities.configuracoes
{
    [Activity(Label = "ConfiguracoesActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConfiguracoesActivity : CRMActivity
    {
        public ConfiguracoesActivity() : base(Resource.String.configuracoes, "", true, false)
        {           
        }

        /// <summary>
        /// Singleton repositories: the user repository feeds both selectors, and the configuration
        /// repository persists the last branch.
        /// </summary>
        private UsuarioRepository UsuarioDAO = UsuarioRepository.Instance;
        private ConfiguracaoRepository ConfiguracaoDAO = ConfiguracaoRepository.Instance;

        TableLayout ovTBL_Parent { get => FindViewById<TableLayout>(Resource.Id.tbl_parent); }
        global::com.pelnedex.crm.utils.componentes.CustomFormEditText ovTXT_Empresa { get => FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText>(Resource.Id.txt_empresa); }
        global::com.pelnedex.crm.utils.componentes.CustomFormEditText ovTXT_Filial { get => FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText>(Resource.Id.txt_filial); }
        TextView ovLB_Filial { get => FindViewById<TextView>(Resource.Id.lbl_filial); }

        /// <summary>
        /// These placeholder objects are replaced in OnCreate; whatever they hold when Gravar is
        /// pressed is written into MobileContext.
        /// </summary>
        private Empresa empresa = new Empresa();
        private global::com.pelnedex.crm.domain.filial.Filial filial = new global::com.pelnedex.crm.domain.filial.Filial();

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (FechandoActivity())
            {
                return;
            }

            SetContentView(Resource.Layout.mp_configuracoes);

            ovTXT_Empresa.Click += OvTXT_Empresa_Click;
            ovTXT_Filial.Click += OvTXT_Filial_Click;          

            // empresa
            empresa = CRM_Mobile.Data.com.pelnedex.arquitetura.repository.empresa.EmpresaRepository.Instance.GetPorID(MobileContext.Instance.getIdEmpresa());
            // Shows the company whose id is currently stored in MobileContext.
            ovTXT_Empresa.Text = empresa.nome;

            // filiais
            filial = FilialRepository.Instance.GetPorID(Contexto.Instance.IDFilial);
            // The branch label uses the configured branch term, with the resource string passed in
            // as the default.
            ovLB_Filial.Text = MobileContext.Instance.getNomenclaturaFilial(GetString(Resource.String.filial));
            ovTXT_Filial.Text = filial.descricaoLocal;

            // These form elements are the ones fv.Validate checks before a save.
            FormElements = el.ItensMenu(ovTBL_Parent);
            fv.PrepareValidation(FormElements);
        }

        private async void OvTXT_Empresa_Click(object sender, EventArgs e)
        {
            // Lists the companies linked to the logged-in user id from Contexto.
            List<Empresa> dados = await DroidUtils.ExecuteTask(() => this.UsuarioDAO.findEmpresasDoUsuario(Contexto.Instance.IDUsuario));

            abreSeletorPopup<DBNull>(Resource.String.empresa, dados, (View)sender, (s1, e1) => {
                empresa = e1.Parent.GetItemAtPosition(e1.Position).Cast<Empresa>();
                ovTXT_Empresa.Text = empresa.nome;
                // reinicializando o combo de filiais
                filial = null;
                ovTXT_Filial.Text = null;
            }, () => DBNull.Value);
        }

        private async void OvTXT_Filial_Click(object sender, EventArgs e)
        {
            // Branches are listed for the company held in empresa, which may be a company just
            // picked and not yet saved.
            List<global::com.pelnedex.crm.domain.filial.Filial> dados = await DroidUtils.ExecuteTask(() => this.UsuarioDAO.findFiliaisDaEmpresaDoUsuario(Contexto.Instance.IDUsuario, this.empresa.idEmpresa, false));

            abreSeletorPopup<DBNull>(MobileContext.Instance.getNomenclaturaFilial(GetString(Resource.String.filial)), dados, (View)sender, (s1, e1) => {
                filial = e1.Parent.GetItemAtPosition(e1.Position).Cast<global::com.pelnedex.crm.domain.filial.Filial>();
                ovTXT_Filial.Text = filial.descricaoLocal;
            }, () => DBNull.Value);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                // Returns false without inflating the menu when the activity is closing.
                return false;
            }

            MenuInflater.Inflate(Resource.Menu.gravar, menu);
            menu.FindItem(Resource.Id.menuGravar).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);

        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menuGravar:
                    // An invalid form returns false before anything is stored.
                    if (!fv.Validate(FormElements))
                    {
                        return false;
                    }

                    // realizando a troca da filial
                    if (Contexto.Instance.IDFilial != filial.idFilial)
                    {
                        // The configuration is written only when the chosen branch differs from
                        // the one in Contexto, and the id is stored as text.
                        this.ConfiguracaoDAO.InsertOrUpdateConfiguracao("ID_ULTIMA_FILIAL_USUARIO_MOVEL", filial.idFilial.ToString());                        
                        if (ProdutoRepository.Instance != null)
                        {
                            ProdutoRepository.Instance.CLASSES_QUE_O_VENDEDOR_PODE_VENDER = null; // zera o cache de produtos, para recriar os filtros em tempo de execucao
                        }
                    }
                    
                    // The company is written first, then the branch id, local id, description and
                    // business group, then the regions the user has in the new branch.
                    MobileContext.Instance.setIdEmpresa(this.empresa.idEmpresa);
                    MobileContext.Instance.setEmpresaNome(this.empresa.nome);
                    MobileContext.Instance.setIdFilial(this.filial.idFilial);
                    MobileContext.Instance.setIdLocalFilial(this.filial.idLocal);
                    MobileContext.Instance.setFilialDescricao(this.filial.descricaoLocal);
                    MobileContext.Instance.setIdGrupoEmpresarial(this.filial.idGrupoEmpresarial);                   
                    MobileContext.Instance.setIdsRegiaoTRR(MobileContext.Instance.getFilialRegiaoDAO().GetRegioesUsuarioFilial(Contexto.Instance.IDUsuario, this.filial.idFilial));

                    // These refreshes run after the MobileContext setters, so they see the new
                    // company and branch already stored.
                    Contexto.LimparContextoAtual();
                    DCParametro.atualizarParametros();
                    DCItemMenuPocket.atualizarPermissao();
                                        
                    // processando a tabela temporaria de produtos, apos trocar de filial
                    new SincronizacaoActivity().ProcessaTabelaTemporariaDeProdutos(this);

                    // Result.Ok tells the calling screen that a new selection was saved before
                    // this screen closes.
                    this.SetResult(Result.Ok);
                    Finish();
                    break;

            }
            // The base handler runs for every menu item, including after a save has called Finish.
            return base.OnOptionsItemSelected(item);
        }
    }
}
