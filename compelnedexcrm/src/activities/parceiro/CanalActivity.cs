using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.regras.parceirocanal;
using com.pelnedex.crm.adapters.parceiro;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.parceirocanal;

namespace com.pelnedex.crm.activities.parceiro
{
    /// <summary>
    /// Marks which of the user's partners are clients of the partner's channel. With the extra
    /// "filtroMarcados" true only the clients already marked are listed (to unmark them); with
    /// false every partner of the user is listed. Saving records the changes in
    /// RegraParceiro.parceiro.listCanal, which ConsultaCanalActivity lists.
    /// </summary>
    [Android.App.ActivityAttribute(Label = "CanalActivity", ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize))]
    public class CanalActivity : CRMActivity
    {
        ParceiroRepository parceiroDAO = ParceiroRepository.Instance;
        ListView ovLV_Clientes => FindViewById<ListView>(Resource.Id.ovLV_Clientes);
        LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);

        List<Parceiro> listClientes = new List<Parceiro>();

        public CanalActivity() : base(Resource.String.canal, _habilitaMenu: false, _habilitaFotos: false) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.frm_parceiro_canal);

            bool filtroMarcados = Intent.GetBooleanExtra("filtroMarcados", false);
            var marcados = ClientesMarcados();

            listClientes = parceiroDAO.findParceirosDoUsuario()
                .Where(p => p.idParceiro != RegraParceiro.parceiro.idParceiro)
                .ToList();
            listClientes.ForEach(p => p.check = marcados.Contains(p.idParceiro));

            if (filtroMarcados)
                listClientes = listClientes.Where(p => p.check).ToList();

            ovEmpty.Visibility = listClientes.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
            var adapter = new ParceiroCanalAdapter(this, listClientes);
            ovLV_Clientes.Adapter = adapter;
            ovLV_Clientes.ItemClick += (s, e) =>
            {
                if (RegraParceiro.parceiro.bloquearEdicao)
                    return;

                listClientes[e.Position].check = !listClientes[e.Position].check;
                adapter.NotifyDataSetChanged();
            };
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.salvar_form, menu);
            menu.FindItem(Resource.Id.ovMnu_Novo).SetVisible(false);
            menu.FindItem(Resource.Id.ovMnu_VerTodosCanal).SetVisible(false);
            menu.FindItem(Resource.Id.ovMnu_Salvar).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.ovMnu_Salvar && Salvar())
            {
                SetResult(Result.Ok);
                Finish();
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>The clients of the partner's channel that are not deleted.</summary>
        private HashSet<long> ClientesMarcados()
        {
            if (RegraParceiro.parceiro.listCanal == null || RegraParceiro.parceiro.listCanal.Count == 0)
                RegraParceiro.parceiro.listCanal = parceiroDAO.GetParceiroCanal(RegraParceiro.parceiro.idParceiro);

            return new HashSet<long>(RegraParceiro.parceiro.listCanal.Where(s => !s.excluido).Select(s => s.idParceiroCliente));
        }

        /// <summary>
        /// A marked partner not yet in the channel is added; an unmarked one that is in it is
        /// deleted; both in memory, as the channel list is kept with the partner.
        /// </summary>
        private bool Salvar()
        {
            var canais = RegraParceiro.parceiro.listCanal ?? new List<ParceiroCanal>();

            foreach (var cliente in listClientes)
            {
                var canal = canais.FirstOrDefault(s => s.idParceiroCliente == cliente.idParceiro);
                System.Tuple<bool, string> tuple = null;

                if (cliente.check && (canal == null || canal.excluido))
                {
                    tuple = RegraParceiroCanal.SalvarOuAtualizar(canal ?? new ParceiroCanal
                    {
                        idParceiro = RegraParceiro.parceiro.idParceiro,
                        idParceiroCliente = cliente.idParceiro,
                        nomeCliente = cliente.nome
                    }, true);
                }
                else if (!cliente.check && canal != null && !canal.excluido)
                {
                    tuple = RegraParceiroCanal.Excluir(canal.idParceiroCanal, true);
                }

                if (tuple != null && !tuple.Item1)
                {
                    DCUtils.MostraMensagem(string.Empty, tuple.Item2);
                    return false;
                }
            }

            return true;
        }
    }
}
