using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.parceiro;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.Content;
using static System.DCExtension;


namespace com.pelnedex.crm.adapters.parceiro
{
    class ConsultaCadastroParceiroAdapter : ArrayAdapter<Parceiro>
    {
        Context context;
        private List<Parceiro> itens { get; set; }

        public ConsultaCadastroParceiroAdapter(Context context, List<Parceiro> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<Parceiro>());
        }

        public override int Count
        {
            get { return itens == null ? 0 : itens.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Parceiro parceiro = itens[position];

            ViewHolder holder;

            if (convertView == null)
            {
                holder = new ViewHolder();

                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.parceiro_consulta_cadastro_listitem, null, false);


                holder.ovTXT_Nome = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Nome_PCCL);
                holder.ovTXT_CpfCnpj = convertView.FindViewById<TextView>(Resource.Id.ovTXT_CPF_CNPJ_PCCL);
                holder.ovTXT_Status = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Status_PCCL);
                holder.ovTXT_Cidade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Cidade_PCCL);
                holder.ovTXT_Estado = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Estado_PCCL);

                holder.ovTXT_NomeValor = convertView.FindViewById<TextView>(Resource.Id.ovTXT_NomeValor_PCCL);
                holder.ovTXT_CpfCnpjValor = convertView.FindViewById<TextView>(Resource.Id.ovTXT_CPF_CNPJValor_PCCL);
                holder.ovTXT_StatusValor = convertView.FindViewById<TextView>(Resource.Id.ovTXT_StatusValor_PCCL);
                holder.ovTXT_CidadeValor = convertView.FindViewById<TextView>(Resource.Id.ovTXT_CidadeValor_PCCL);
                holder.ovTXT_EstadoValor = convertView.FindViewById<TextView>(Resource.Id.ovTXT_EstadoValor_PCCL);

                convertView.Tag = holder;
            }
            else
                holder = (ViewHolder)convertView.Tag;

            holder.ovTXT_Nome.Text = Android.App.Application.Context.Resources.GetString(Resource.String.text_nome) + ":";
            holder.ovTXT_Status.Text = Android.App.Application.Context.Resources.GetString(Resource.String.text_status) + ":";
            holder.ovTXT_Cidade.Text = Android.App.Application.Context.Resources.GetString(Resource.String.text_cidade) + ":";
            holder.ovTXT_Estado.Text = Android.App.Application.Context.Resources.GetString(Resource.String.text_estado) + ":";

            string status;
            if (parceiro.bloqueado == 1)
            {
                status = Android.App.Application.Context.Resources.GetString(Resource.String.text_bloqueado);
                holder.ovTXT_StatusValor.SetTextColor(Color.Red);
            }
            else if ((parceiro.ativo ?? 1) == 1)
            {
                status = Android.App.Application.Context.Resources.GetString(Resource.String.text_ativo);
                holder.ovTXT_StatusValor.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.verde)));
            }
            else
            {
                status = Android.App.Application.Context.Resources.GetString(Resource.String.text_inativo);
                holder.ovTXT_StatusValor.SetTextColor(Color.Gray);
            }

            holder.ovTXT_NomeValor.Text = String.Format("{0} - {1}", parceiro.codigo.ToString("0.#####"), parceiro.nome);
            holder.ovTXT_CpfCnpjValor.Text = parceiro.tipoPessoa == 0 ? parceiro.pessoaJuridica?.cnpj : parceiro.pessoaFisica?.cpf;
            holder.ovTXT_StatusValor.Text = status;
            holder.ovTXT_CidadeValor.Text = parceiro.localpadrao.cidade?.descricao;
            holder.ovTXT_EstadoValor.Text = parceiro.localpadrao.cidade?.unidadeFederativa?.descricao;

            if (parceiro.tipoPessoa == 0)
            {
                holder.ovTXT_CpfCnpj.Text = Android.App.Application.Context.Resources.GetString(Resource.String.text_cnpj) + ":";
                holder.ovTXT_CpfCnpjValor.Text = parceiro.pessoaJuridica?.cgc.Mask("0\\.000\\.000\\/0000\\-00");
            }
            else
            {
                holder.ovTXT_CpfCnpj.Text = Android.App.Application.Context.Resources.GetString(Resource.String.text_cpf) + ":";
                holder.ovTXT_CpfCnpjValor.Text = parceiro.pessoaFisica?.cpf.Mask("000\\.000\\.000\\-00");
            }

            return convertView;
        }

        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Nome;
            internal TextView ovTXT_NomeValor;
            internal TextView ovTXT_CpfCnpj;
            internal TextView ovTXT_CpfCnpjValor;
            internal TextView ovTXT_Status;
            internal TextView ovTXT_StatusValor;
            internal TextView ovTXT_Cidade;
            internal TextView ovTXT_CidadeValor;
            internal TextView ovTXT_Estado;
            internal TextView ovTXT_EstadoValor;
        }
    }
}
