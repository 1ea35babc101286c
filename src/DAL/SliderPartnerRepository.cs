using System.Collections.Generic;

namespace MireTec.DAL
{
    public class SliderPartnerRepository : GenericRepository<SliderPartner>
    {
        public SliderPartnerRepository(MireTecEntities context)
            : base(context)
        {
        }

        public IEnumerable<SliderPartner> GetSliderPartners()
        {
            return All();
        }

        public SliderPartner GetSliderPartnerByID(int id)
        {
            return Find(id);
        }

        public void InsertSliderPartner(SliderPartner slider)
        {
            Insert(slider);
        }

        public void UpdateSliderPartner(SliderPartner slider)
        {
            Update(slider);
        }

        public void DeleteSliderPartner(int id)
        {
            Delete(id);
        }
    }
}
