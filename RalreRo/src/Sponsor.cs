/*
 * Plain record of one sponsor entry: image file, link target and link text.
 */
namespace Ralrero
{
    class Sponsor
    {
        public string img_filename;
        public string img_href;
        public string img_hrefname;
    }
}
