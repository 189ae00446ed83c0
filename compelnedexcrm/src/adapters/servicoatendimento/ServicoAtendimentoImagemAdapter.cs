using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.regras.servicoatendimento;
using com.pelnedex.crm.domain.servicoatendimentoimagem;
using System.Threading.Tasks;
using Android.Graphics;
using System.IO;
using FFImageLoading;
using System;

namespace com.pelnedex.crm.adapters.servicoatendimento
{
    class ServicoAtendimentoImagemAdapter : BaseAdapter<ServicoAtendimentoImagem>
    {
        Activity context;
        List<ServicoAtendimentoImagem> items { get; set; }

        public ServicoAtendimentoImagemAdapter(Activity context, List<ServicoAtendimentoImagem> list)
        {
            this.context = context;
            this.items = list;
        }

        public override ServicoAtendimentoImagem this[int position]
        {
            get
            {
                return items[position];
            }
        }

        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public void Update(List<ServicoAtendimentoImagem> list)
        {
            items = list;
            this.NotifyDataSetChanged();
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ServicoAtendimentoImagem item = items[position];

            ViewHolder holder;

            if (convertView == null)
            {
                holder = new ViewHolder();

                convertView = context.LayoutInflater.Inflate(2131427975, null);
                holder.ovIV_Imagem = convertView.FindViewById<ImageView>(2131302877);
                convertView.Tag = holder;
            }
            else
                holder = (ViewHolder)convertView.Tag;

            if (item.imagem != null)
            {
                var imagemBytes = item.imagem;
                var bitmap = ImageService.Instance.LoadStream((ct) =>
                {
                    var tcs = new TaskCompletionSource<Stream>();
                    tcs.TrySetResult(new MemoryStream(imagemBytes));
                    return tcs.Task;
                }
                ).DownSampleInDip(120).IntoAsync(holder.ovIV_Imagem);
            }
            else
            {
                holder.ovIV_Imagem.SetImageResource(2131165880);
            }

            holder.ovIV_Imagem.Tag = item.imagemNome;

            return convertView;
        }

        public override void NotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
        }

        public void SetOrdem(int index, int ordem)
        {
            items[index].ordem = ordem;
            if (!items[index].novo)
            {
                items[index].alteradoOrdem = true;
            }

            int start = index > ordem ? ordem : index + 1;
            int end = index < ordem ? ordem : index - 1;
            ordem = index > ordem ? ordem + 1 : index;

            for (int i = start; i <= end; i++)
            {
                if (items[i].ordem == ordem)
                {
                    ordem++;
                }
                else
                {
                    items[i].ordem = ordem++;
                    if (!items[i].novo)
                    {
                        items[i].alteradoOrdem = true;
                    }
                }
            }

            items = items.OrderBy(s => s.ordem).ThenBy(s => s.idServicoAtendimentoImagem).ToList();

            SalvaOrdens();
        }

        private void SalvaOrdens()
        {
            var listAux = RegraServicoAtendimentoImagem.GetListServicoAtendimentoImagem(items.FirstOrDefault().idServicoAtendimento);

            foreach (var item in items)
            {
                var constAtual = listAux.Where(w => w.idServicoAtendimentoImagem == item.idServicoAtendimentoImagem).FirstOrDefault();

                constAtual.ordem = item.ordem;
                constAtual.alteradoOrdem = item.alteradoOrdem;
            }
        }


        internal class ViewHolder : Java.Lang.Object
        {
            internal ImageView ovIV_Imagem;
        }
    }
}
