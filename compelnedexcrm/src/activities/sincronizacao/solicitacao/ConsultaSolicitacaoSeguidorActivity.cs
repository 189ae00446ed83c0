/*
 * Lists the followers of the request held in the shared RegraSolicitacao.solicitacao. It opens
 * SolicitacaoSeguidorActivity either with no extras, to add a follower, or with a tapped row's
 * IDSolicitacaoSeguidor as a string extra, to open that follower. OnCreate awaits the repository
 * load before wiring the row click and defers the add-button check until the menu exists. Every
 * return to OnActivityResult reloads the list, whatever the request or result code, so changes
 * made in the follower screen appear on return.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Net;
using Android.Content;
using Android.Content.PM;
using com.pelnedex.crm.adapters.solicitacao;
using com.pelnedex.crm.arquitetura.regras.solicitacao;
using com.pelnedex.crm.domain.solicitacaoproduto;
using com.pelnedex.crm.utils;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.repository.solicitacaoseguidor;

namespace com.pelnedex.crm.activities.sincronizacao.solicitacao 
{
    /// <summary>
    /// Rotation, screen size and keyboard changes are handled without recreating the activity, so
    /// no reload happens on them.
    /// </summary>
    [Activity(Label = "ConsultaSeguidorActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class ConsultaSolicitacaoSeguidorActivity : CRMActivity
    {
        #region Propriedades Visuais

        private ListView ovLV_Seguidor { get { return FindViewById<ListView>(Resource.Id.LV_SolicitacaoSeguidor); } }
        private LinearLayout empty { get { return FindViewById<LinearLayout>(Resource.Id.empty); } }

        #endregion

        #region Propriedades

        object[] parametros;

        #endregion
        
        #region Construtores

        public ConsultaSolicitacaoSeguidorActivity() : base(2131561689, "", true)
        {
        }

        #endregion

        #region Ciclo de vida da activity

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_consulta_solicitacao_seguidor);

            // OnCreate is async void, so the click handler and the menu callback are attached only
            // after the followers finish loading.
            SetProgressBarIndeterminateVisibility(true);
            await PreencheListSeguidores();
            SetProgressBarIndeterminateVisibility(false);

            ovLV_Seguidor.ItemClick += OvLV_Seguidor_ItemClick;

            // Deferred because VerificaSeBloqueiaEdicao reads menuOption, which it needs from the
            // loaded menu.
            executeAfterLoadMenu = () =>
            {
                VerificaSeBloqueiaEdicao();
            };
        }

        /// <summary>
        /// Definições dos itens do menu
        /// </summary>
        /// <param name="menu"></param>
        /// <returns></returns>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false while the activity is closing means no menu is shown.
            if (FechandoActivity())
                return false;

            /*adiciona os itens na toolbar*/
            MenuInflater.Inflate(Resource.Menu.menu_consulta, menu);
            // Shown at first; the deferred edit check may hide it again.
            menu.FindItem(Resource.Id.consulta_item_adicionar).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary> 
        /// seleção dos itens do menu
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.consulta_item_adicionar)
            {
                // No extras are passed, so the target screen gets no follower ID to open.
                DroidUtils.AbreActivity(new Intent(this, typeof(SolicitacaoSeguidorActivity)));
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// ação do click da lista
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OvLV_Seguidor_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Cast turns the adapter's Java object back into a SolicitacaoSeguidor so its ID can
            // be read.
            SolicitacaoSeguidor seguidor = e.Parent.GetItemAtPosition(e.Position).Cast<SolicitacaoSeguidor>();

            Intent intent = new Intent(this, typeof(SolicitacaoSeguidorActivity));
            intent.PutExtra("IDSolicitacaoSeguidor", seguidor.IDSolicitacaoSeguidor.ToString());

            DroidUtils.AbreActivity(intent);
        }
        #endregion

        #region Métodos

        /// <summary>
        /// preenche a lista de seguidores
        /// </summary>
        /// <returns>Task</returns>
        private async Task PreencheListSeguidores()
        {
            // Keyed by the shared RegraSolicitacao.solicitacao, which must be set before this
            // activity starts because its IDSolicitacao is read here; a null list leaves the
            // current adapter and the empty view unchanged.
            var listSolicitacaoSeguidor = await SolicitacaoSeguidorRepository.Instance.GetSolicitacaoSeguidoresAsync(RegraSolicitacao.solicitacao.IDSolicitacao);

            //se possuir seguidores ele preenche a lista
            if (listSolicitacaoSeguidor != null)
            {
                var adapter = new SolicitacaoSeguidorAdapter(this, listSolicitacaoSeguidor);

                // The empty view is hidden when there is at least one follower. For example, 2
                // rows give Gone and 0 rows give Visible.
                this.RunOnUiThread(() =>
                {
                    ovLV_Seguidor.Adapter = adapter;

                    if (ovLV_Seguidor.Adapter.Count > 0)
                        empty.Visibility = ViewStates.Gone;
                    else
                        empty.Visibility = ViewStates.Visible;
                });
            }
        }

        /// <summary>
        /// verifica se libera a edição de acordo com situação da solicitação
        /// </summary>
        private void VerificaSeBloqueiaEdicao()
        {
            //Verifica se libera o botao de adicionar
            if (RegraSolicitacao.DeveBloquearEdicao(RegraSolicitacao.solicitacao))
                menuOption.FindItem(Resource.Id.consulta_item_adicionar).SetVisible(false);
        }

        #endregion

        #region Metodos herdados

        protected async override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Reloads whatever was returned, even after a cancel, so the list matches the
            // repository after any change made in the follower screen.
            await PreencheListSeguidores();
        }

        #endregion
    }
}
