/*
 * Binds a list of SSServicoImagem entries to rows that each show one photo in an ImageView.
 * GetView takes the entry's bytes, or else reads the file named by ImagemNome when it exists, and
 * has DroidUtils build a bitmap from them with the arguments 90 and 120.
 */
using System.IO;
using CRM.Entidades.entidades;
using com.pelnedex.crm.utils;
using Android.App;
using Android.Views;
using System.Collections.Generic;
using Android.Widget;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.ExecucaoDeServicos
{
    public class ConsultaExecucaoDeServicosImagemAdapter : BaseAdapter<SSServicoImagem>
    {
        Activity context;
    
        /// <summary>
        /// The constructor's list is kept as given, and Count, the indexer and GetView read it
        /// directly.
        /// </summary>
        List<SSServicoImagem> items { get; set; }
        
        public ConsultaExecucaoDeServicosImagemAdapter(Activity context, List<SSServicoImagem> list) : base()
        {
            this.context = context;
            this.items = list;
        }
            
        public override SSServicoImagem this[int position]
        {
            get { return items[position]; }
        }
        
        public override int Count
        {
            get { return items.Count; }
        }
        
        public override long GetItemId(int position)
        {
            // Positions double as ids.
            return position;
        }
    
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];
            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.Item_ViewFotoServico, null);
                
            var img = convertView.FindViewById<ImageView>(Resource.Id.ImgFotoItem);
                
            var bytes = item.Imagem;
    
            if (bytes == null && item.ImagemNome != null && File.Exists(item.ImagemNome))
            {
                bytes = DroidUtils.PathToByte(item.ImagemNome);
                // Bytes read from the file stay in the local variable, so each later call for this
                // entry reads the file again.
                item.Imagem = null;
            }
                
            if (bytes != null)
            {
                img.SetImageBitmap(DroidUtils.LoadAndResizeBitmap(bytes, 90, 120));
            }
            else
            {
                // Clearing the image keeps a recycled row from showing its previous entry's photo.
                img.SetImageBitmap(null);
            }
            return convertView;
        }
    }
}
