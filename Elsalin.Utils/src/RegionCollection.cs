/*
 * Holds a fixed list of Region entries built once and kept in memory, whose digit codes form a
 * hierarchy: each level adds two digits to its parent's code, from two-digit countries through
 * four-digit provinces, six-digit cities, eight-digit counties, ten-digit towns and twelve-digit
 * villages. CollectionBuilder creates the single shared instance under a lock, and every query
 * runs against that instance. Level, child and parent lookups work only by code length and prefix.
 * GetNameByID walks from a code up through its ancestors to build a full name, scanning a reversed
 * copy, so the shared backing list keeps the order CollectionBuilder gave it and threads can query
 * it at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
namespace Elsalin.Utils
{
    /// <summary>
    /// 省/市/区或县/镇/村集合对象，内存中用于储存省/市/区或县/镇/村等地区信息列表。
    /// </summary>
    [Serializable]
    public class  RegionCollection:Collection<Region>
    {
        #region
        /// <summary>
        /// The single shared instance. It stays null until the first CollectionBuilder call fills
        /// it and is never reset, so every caller of CollectionBuilder gets the same object and
        /// sees the same reordering done by the query methods.
        /// </summary>
        private static  RegionCollection rc=null;
        //静态字段，确保在第一次控制该类静态属性的时候才引发构造函数执行
        public static RegionCollection CollectionBuilder()
        {
            //线程安全
            lock (typeof(RegionCollection))
            {
                    
                // The null test sits inside the lock, so when two threads arrive together only the
                // first builds the list; the second finds rc already set and goes straight to the
                // return. The lock covers only this construction; the queries only read the list.
                if (rc == null) 
                {
                    // rc is assigned before the entries are added, but no other thread can read it
                    // until this thread leaves the lock, so no caller of CollectionBuilder
                    // receives a half-filled list.
                    rc = new RegionCollection();
                    // Entries are added in blocks whose codes share one length, shortest first:
                    // two-digit countries here, then four-, six-, eight-, ten- and twelve-digit
                    // codes. GetNameByID relies on this grouping, because once the list is
                    // reversed every code comes before all shorter codes, so a single forward pass
                    // meets a child before its parent.
                    rc.Add(new Region("10","中国","国家","State"));
                    // The country codes need not be consecutive; only their two-digit length
                    // matters, since GetList(0) selects entries by length alone and GetChildList
                    // matches by prefix.
                    rc.Add(new Region("20","美国","国家","State"));
                    rc.Add(new Region("21","加拿大","国家","State"));
                    rc.Add(new Region("23","日本","国家","State"));
                    rc.Add(new Region("24","韩国","国家","State"));
                    rc.Add(new Region("25","新加坡","国家","State"));
                    rc.Add(new Region("26","印度","国家","State"));
                    rc.Add(new Region("27","英国","国家","State"));
                    rc.Add(new Region("28","法国","国家","State"));
                    rc.Add(new Region("29","其他","国家","State"));
                    // Province codes are "10" plus two digits, so GetChildList("10") returns these
                    // thirty-two entries, and GetParentByCityId("1005") trims back to "10" and
                    // finds the first country entry.
                    rc.Add(new Region("1001","北京","省","Province"));
                    rc.Add(new Region("1002","上海","省","Province"));
                    rc.Add(new Region("1003","重庆","省","Province"));
                    rc.Add(new Region("1004","天津","省","Province"));
                    rc.Add(new Region("1005","安徽","省","Province"));
                    rc.Add(new Region("1006","福建","省","Province"));
                    rc.Add(new Region("1007","甘肃","省","Province"));
                    rc.Add(new Region("1008","广东","省","Province"));
                    rc.Add(new Region("1009","广西","省","Province"));
                    rc.Add(new Region("1010","贵州","省","Province"));
                    rc.Add(new Region("1011","海南","省","Province"));
                    rc.Add(new Region("1012","河北","省","Province"));
                    rc.Add(new Region("1013","河南","省","Province"));
                    rc.Add(new Region("1014","黑龙江","省","Province"));
                    rc.Add(new Region("1015","湖北","省","Province"));
                    rc.Add(new Region("1016","湖南","省","Province"));
                    rc.Add(new Region("1017","吉林","省","Province"));
                    rc.Add(new Region("1018","江苏","省","Province"));
                    rc.Add(new Region("1019","江西","省","Province"));
                    rc.Add(new Region("1020","辽宁","省","Province"));
                    rc.Add(new Region("1021","内蒙古","省","Province"));
                    rc.Add(new Region("1022","宁夏","省","Province"));
                    rc.Add(new Region("1023","青海","省","Province"));
                    rc.Add(new Region("1024","山东","省","Province"));
                    rc.Add(new Region("1025","山西","省","Province"));
                    rc.Add(new Region("1026","陕西","省","Province"));
                    rc.Add(new Region("1027","四川","省","Province"));
                    rc.Add(new Region("1028","西藏","省","Province"));
                    rc.Add(new Region("1029","新疆","省","Province"));
                    rc.Add(new Region("1030","云南","省","Province"));
                    rc.Add(new Region("1031","浙江","省","Province"));
                    rc.Add(new Region("1032","台湾","省","Province"));
                    // City codes extend a province code by two digits: "100501" starts with
                    // "1005", so GetParentByCityId("100501") looks up "1005", and
                    // GetChildList("1005") collects "100501" through "100521".
                    rc.Add(new Region("100501","合肥","市","City"));
                    rc.Add(new Region("100502","安庆","市","City"));
                    rc.Add(new Region("100503","蚌埠","市","City"));
                    rc.Add(new Region("100504","巢湖","市","City"));
                    rc.Add(new Region("100505","池州","市","City"));
                    rc.Add(new Region("100506","阜阳","市","City"));
                    rc.Add(new Region("100507","淮北","市","City"));
                    rc.Add(new Region("100508","淮南","市","City"));
                    rc.Add(new Region("100509","六安","市","City"));
                    rc.Add(new Region("100510","马鞍山","市","City"));
                    rc.Add(new Region("100511","蒙城","市","City"));
                    rc.Add(new Region("100512","宁国","市","City"));
                    rc.Add(new Region("100513","铜陵","市","City"));
                    rc.Add(new Region("100514","芜湖","市","City"));
                    rc.Add(new Region("100515","宣城","市","City"));
                    rc.Add(new Region("100516","滁州","市","City"));
                    rc.Add(new Region("100517","毫州","市","City"));
                    rc.Add(new Region("100518","黄山","市","City"));
                    rc.Add(new Region("100519","泗县","市","City"));
                    rc.Add(new Region("100520","宿州","市","City"));
                    rc.Add(new Region("100521","桐城","市","City"));
                    // Inside the six-digit block the entries are not in code order; "100101" sits
                    // among the "1005" cities, and "100201", "100401" and "100301" appear further
                    // down. Only the grouping by length matters to the lookups, but scan order
                    // decides which entry is found first when a name repeats, as "北京" does for
                    // "1001" and "100101".
                    rc.Add(new Region("100101","北京","市","City"));
                    rc.Add(new Region("100601","福州","市","City"));
                    rc.Add(new Region("100602","厦门","市","City"));
                    rc.Add(new Region("100603","龙岩","市","City"));
                    rc.Add(new Region("100604","晋江","市","City"));
                    rc.Add(new Region("100605","漳州","市","City"));
                    rc.Add(new Region("100606","莆田","市","City"));
                    rc.Add(new Region("100607","泉州","市","City"));
                    rc.Add(new Region("100608","邵武","市","City"));
                    rc.Add(new Region("100609","武夷山","市","City"));
                    rc.Add(new Region("100610","沙县","市","City"));
                    rc.Add(new Region("100611","永安","市","City"));
                    rc.Add(new Region("100612","建瓯","市","City"));
                    rc.Add(new Region("100613","南安","市","City"));
                    rc.Add(new Region("100614","南平","市","City"));
                    rc.Add(new Region("100615","宁德","市","City"));
                    rc.Add(new Region("100616","蒲城","市","City"));
                    rc.Add(new Region("100617","福清","市","City"));
                    rc.Add(new Region("100618","三明","市","City"));
                    rc.Add(new Region("100701","兰州","市","City"));
                    rc.Add(new Region("100702","定西","市","City"));
                    rc.Add(new Region("100703","甘肃","市","City"));
                    rc.Add(new Region("100704","合作","市","City"));
                    rc.Add(new Region("100705","平凉","市","City"));
                    rc.Add(new Region("100706","凉州","市","City"));
                    rc.Add(new Region("100707","临夏","市","City"));
                    rc.Add(new Region("100708","静宁","市","City"));
                    rc.Add(new Region("100709","酒泉","市","City"));
                    rc.Add(new Region("100710","张掖","市","City"));
                    rc.Add(new Region("100711","庆阳","市","City"));
                    rc.Add(new Region("100712","武威","市","City"));
                    rc.Add(new Region("100713","武都","市","City"));
                    rc.Add(new Region("100714","西峰","市","City"));
                    rc.Add(new Region("100715","天水","市","City"));
                    rc.Add(new Region("100801","广州","市","City"));
                    rc.Add(new Region("100802","深圳","市","City"));
                    rc.Add(new Region("100803","珠海","市","City"));
                    rc.Add(new Region("100804","东莞","市","City"));
                    rc.Add(new Region("100805","中山","市","City"));
                    rc.Add(new Region("100806","顺德","市","City"));
                    rc.Add(new Region("100807","汕头","市","City"));
                    rc.Add(new Region("100808","桂城","市","City"));
                    rc.Add(new Region("100809","端州","市","City"));
                    rc.Add(new Region("100810","潮州","市","City"));
                    rc.Add(new Region("100811","韶关","市","City"));
                    rc.Add(new Region("100812","增城","市","City"));
                    rc.Add(new Region("100813","湛江","市","City"));
                    rc.Add(new Region("100814","肇庆","市","City"));
                    rc.Add(new Region("100815","茂名","市","City"));
                    rc.Add(new Region("100816","梅州","市","City"));
                    rc.Add(new Region("100817","南海","市","City"));
                    rc.Add(new Region("100818","佛山","市","City"));
                    rc.Add(new Region("100819","开平","市","City"));
                    rc.Add(new Region("100820","惠州","市","City"));
                    rc.Add(new Region("100821","江门","市","City"));
                    rc.Add(new Region("100822","揭阳","市","City"));
                    rc.Add(new Region("100823","台山","市","City"));
                    rc.Add(new Region("100824","清远","市","City"));
                    rc.Add(new Region("100825","三水","市","City"));
                    rc.Add(new Region("100826","普宁","市","City"));
                    rc.Add(new Region("100827","粤东","市","City"));
                    rc.Add(new Region("100828","云浮","市","City"));
                    rc.Add(new Region("100829","英德","市","City"));
                    rc.Add(new Region("100830","新会","市","City"));
                    rc.Add(new Region("100831","阳春","市","City"));
                    rc.Add(new Region("100832","阳江","市","City"));
                    rc.Add(new Region("100833","揭西","市","City"));
                    rc.Add(new Region("100834","流沙","市","City"));
                    rc.Add(new Region("100835","河源","市","City"));
                    rc.Add(new Region("100836","鹤山","市","City"));
                    rc.Add(new Region("100837","高要","市","City"));
                    rc.Add(new Region("100838","恩平","市","City"));
                    rc.Add(new Region("100839","番禺","市","City"));
                    rc.Add(new Region("100840","澄海","市","City"));
                    rc.Add(new Region("100901","南宁","市","City"));
                    rc.Add(new Region("100902","柳州","市","City"));
                    rc.Add(new Region("100903","桂林","市","City"));
                    rc.Add(new Region("100904","北海","市","City"));
                    rc.Add(new Region("100905","百色","市","City"));
                    rc.Add(new Region("100906","贺州","市","City"));
                    rc.Add(new Region("100907","河池","市","City"));
                    rc.Add(new Region("100908","贵港","市","City"));
                    rc.Add(new Region("100909","宜州","市","City"));
                    rc.Add(new Region("100910","玉林","市","City"));
                    rc.Add(new Region("100912","钦州","市","City"));
                    rc.Add(new Region("100913","梧州","市","City"));
                    rc.Add(new Region("101001","贵阳","市","City"));
                    rc.Add(new Region("101002","遵义","市","City"));
                    rc.Add(new Region("101003","兴义","市","City"));
                    rc.Add(new Region("101004","贵州","市","City"));
                    rc.Add(new Region("101005","安顺","市","City"));
                    rc.Add(new Region("101006","毕节","市","City"));
                    rc.Add(new Region("101007","都匀","市","City"));
                    rc.Add(new Region("101008","六盘水","市","City"));
                    rc.Add(new Region("101009","凯里","市","City"));
                    rc.Add(new Region("101010","铜仁","市","City"));
                    rc.Add(new Region("101101","海口","市","City"));
                    rc.Add(new Region("101102","琼海","市","City"));
                    rc.Add(new Region("101103","三亚","市","City"));
                    rc.Add(new Region("101201","石家庄","市","City"));
                    rc.Add(new Region("101202","唐山","市","City"));
                    rc.Add(new Region("101203","邢台","市","City"));
                    rc.Add(new Region("101204","任丘","市","City"));
                    rc.Add(new Region("101205","秦皇岛","市","City"));
                    rc.Add(new Region("101206","廊坊","市","City"));
                    rc.Add(new Region("101207","邯郸","市","City"));
                    rc.Add(new Region("101208","衡水","市","City"));
                    rc.Add(new Region("101209","沧州","市","City"));
                    rc.Add(new Region("101210","保定","市","City"));
                    rc.Add(new Region("101211","张家口","市","City"));
                    rc.Add(new Region("101212","承德","市","City"));
                    rc.Add(new Region("101213","迁安","市","City"));
                    rc.Add(new Region("101214","辛集","市","City"));
                    rc.Add(new Region("101215","玉田","市","City"));
                    rc.Add(new Region("101216","永清","市","City"));
                    rc.Add(new Region("101217","涿州","市","City"));
                    rc.Add(new Region("101218","遵化","市","City"));
                    rc.Add(new Region("101219","大厂","市","City"));
                    rc.Add(new Region("101220","乐亭","市","City"));
                    rc.Add(new Region("101301","郑州","市","City"));
                    rc.Add(new Region("101302","洛阳","市","City"));
                    rc.Add(new Region("101303","周口","市","City"));
                    rc.Add(new Region("101304","信阳","市","City"));
                    rc.Add(new Region("101305","新乡","市","City"));
                    rc.Add(new Region("101306","商丘","市","City"));
                    rc.Add(new Region("101307","三门峡","市","City"));
                    rc.Add(new Region("101308","濮阳","市","City"));
                    rc.Add(new Region("101309","南阳","市","City"));
                    rc.Add(new Region("101310","漯河","市","City"));
                    rc.Add(new Region("101311","焦作","市","City"));
                    rc.Add(new Region("101312","揭东","市","City"));
                    rc.Add(new Region("101313","开封","市","City"));
                    rc.Add(new Region("101314","安阳","市","City"));
                    rc.Add(new Region("101316","鹤壁","市","City"));
                    rc.Add(new Region("101317","林州","市","City"));
                    rc.Add(new Region("101318","平顶山","市","City"));
                    rc.Add(new Region("101319","济源","市","City"));
                    rc.Add(new Region("101321","驻马店","市","City"));
                    rc.Add(new Region("101323","许昌","市","City"));
                    rc.Add(new Region("101324","僕阳","市","City"));
                    rc.Add(new Region("101401","哈尔滨","市","City"));
                    rc.Add(new Region("101402","大庆","市","City"));
                    rc.Add(new Region("101403","齐齐哈尔","市","City"));
                    rc.Add(new Region("101404","鹤岗","市","City"));
                    rc.Add(new Region("101405","北安","市","City"));
                    rc.Add(new Region("101406","佳木斯","市","City"));
                    rc.Add(new Region("101407","鸡西","市","City"));
                    rc.Add(new Region("101408","牡丹江","市","City"));
                    rc.Add(new Region("101409","七台河","市","City"));
                    rc.Add(new Region("101410","齐市","市","City"));
                    rc.Add(new Region("101411","铁力","市","City"));
                    rc.Add(new Region("101412","伊春","市","City"));
                    rc.Add(new Region("101413","黑河","市","City"));
                    rc.Add(new Region("101414","嫩江","市","City"));
                    rc.Add(new Region("101415","南岗","市","City"));
                    rc.Add(new Region("101501","武汉","市","City"));
                    rc.Add(new Region("101502","十堰","市","City"));
                    rc.Add(new Region("101503","襄樊","市","City"));
                    rc.Add(new Region("101504","随州","市","City"));
                    rc.Add(new Region("101505","仙桃","市","City"));
                    rc.Add(new Region("101506","天门","市","City"));
                    rc.Add(new Region("101507","宜昌","市","City"));
                    rc.Add(new Region("101508","黄石","市","City"));
                    rc.Add(new Region("101509","荆门","市","City"));
                    rc.Add(new Region("101510","荆州","市","City"));
                    rc.Add(new Region("101511","丹江口","市","City"));
                    rc.Add(new Region("101512","利川","市","City"));
                    rc.Add(new Region("101513","湖北","市","City"));
                    rc.Add(new Region("101514","黄岗","市","City"));
                    rc.Add(new Region("101515","恩施","市","City"));
                    rc.Add(new Region("101516","鄂州","市","City"));
                    rc.Add(new Region("101517","咸宁","市","City"));
                    rc.Add(new Region("101518","松柏","市","City"));
                    rc.Add(new Region("101519","潜江","市","City"));
                    rc.Add(new Region("101520","石堰","市","City"));
                    rc.Add(new Region("101601","长沙","市","City"));
                    rc.Add(new Region("101602","郴州","市","City"));
                    rc.Add(new Region("101603","常德","市","City"));
                    rc.Add(new Region("101604","衡阳","市","City"));
                    rc.Add(new Region("101605","怀化","市","City"));
                    rc.Add(new Region("101606","娄底","市","City"));
                    rc.Add(new Region("101607","株洲","市","City"));
                    rc.Add(new Region("101608","岳阳","市","City"));
                    rc.Add(new Region("101609","湘潭","市","City"));
                    rc.Add(new Region("101610","邵阳","市","City"));
                    rc.Add(new Region("101611","湘谭","市","City"));
                    rc.Add(new Region("101612","永州","市","City"));
                    rc.Add(new Region("101613","益阳","市","City"));
                    rc.Add(new Region("101614","株州","市","City"));
                    rc.Add(new Region("101615","张家界","市","City"));
                    rc.Add(new Region("101616","吉首","市","City"));
                    rc.Add(new Region("101617","马王堆","市","City"));
                    rc.Add(new Region("101701","长春","市","City"));
                    rc.Add(new Region("101702","吉林","市","City"));
                    rc.Add(new Region("101703","通化","市","City"));
                    rc.Add(new Region("101704","延吉","市","City"));
                    rc.Add(new Region("101705","辽源","市","City"));
                    rc.Add(new Region("101706","白山","市","City"));
                    rc.Add(new Region("101707","长岭","市","City"));
                    rc.Add(new Region("101708","梅河口","市","City"));
                    rc.Add(new Region("101709","靖宇","市","City"));
                    rc.Add(new Region("101710","扶余","市","City"));
                    rc.Add(new Region("101711","海城","市","City"));
                    rc.Add(new Region("101712","白城","市","City"));
                    rc.Add(new Region("101713","双辽","市","City"));
                    rc.Add(new Region("101714","顺达","市","City"));
                    rc.Add(new Region("101715","松源","市","City"));
                    rc.Add(new Region("101716","四平","市","City"));
                    rc.Add(new Region("101801","南京","市","City"));
                    rc.Add(new Region("101802","苏州","市","City"));
                    rc.Add(new Region("101803","无锡","市","City"));
                    rc.Add(new Region("101804","常熟","市","City"));
                    rc.Add(new Region("101805","常州","市","City"));
                    rc.Add(new Region("101806","丹阳","市","City"));
                    rc.Add(new Region("101807","淮安","市","City"));
                    rc.Add(new Region("101808","江阴","市","City"));
                    rc.Add(new Region("101809","昆山","市","City"));
                    rc.Add(new Region("101810","连云港","市","City"));
                    rc.Add(new Region("101811","南通","市","City"));
                    rc.Add(new Region("101812","盐城","市","City"));
                    rc.Add(new Region("101813","扬州","市","City"));
                    rc.Add(new Region("101814","张家港","市","City"));
                    rc.Add(new Region("101815","镇江","市","City"));
                    rc.Add(new Region("101816","泰兴","市","City"));
                    rc.Add(new Region("101817","泰州","市","City"));
                    rc.Add(new Region("101818","徐州","市","City"));
                    rc.Add(new Region("101819","吴江","市","City"));
                    rc.Add(new Region("101820","宿迁","市","City"));
                    rc.Add(new Region("101821","太仓","市","City"));
                    rc.Add(new Region("101822","仪征","市","City"));
                    rc.Add(new Region("101823","宜兴","市","City"));
                    rc.Add(new Region("101824","海安","市","City"));
                    rc.Add(new Region("101825","靖江","市","City"));
                    rc.Add(new Region("101826","江宁","市","City"));
                    rc.Add(new Region("101827","淮阴","市","City"));
                    rc.Add(new Region("101828","江都","市","City"));
                    rc.Add(new Region("101829","常锡","市","City"));
                    rc.Add(new Region("101901","南昌","市","City"));
                    rc.Add(new Region("101902","上饶","市","City"));
                    rc.Add(new Region("101903","萍乡","市","City"));
                    rc.Add(new Region("101904","新余","市","City"));
                    rc.Add(new Region("101905","宜春","市","City"));
                    rc.Add(new Region("101906","九江","市","City"));
                    rc.Add(new Region("101907","赣州","市","City"));
                    rc.Add(new Region("101908","赣洲","市","City"));
                    rc.Add(new Region("101909","吉安","市","City"));
                    rc.Add(new Region("101910","江西","市","City"));
                    rc.Add(new Region("101911","津昌","市","City"));
                    rc.Add(new Region("101912","景德镇","市","City"));
                    rc.Add(new Region("101913","抚州","市","City"));
                    rc.Add(new Region("101914","赣南","市","City"));
                    rc.Add(new Region("101915","鹰潭","市","City"));
                    rc.Add(new Region("102001","沈阳","市","City"));
                    rc.Add(new Region("102002","丹东","市","City"));
                    rc.Add(new Region("102003","抚顺","市","City"));
                    rc.Add(new Region("102004","阜新","市","City"));
                    rc.Add(new Region("102005","葫芦岛","市","City"));
                    rc.Add(new Region("102006","大石桥","市","City"));
                    rc.Add(new Region("102007","朝阳","市","City"));
                    rc.Add(new Region("102008","大连","市","City"));
                    rc.Add(new Region("102009","本溪","市","City"));
                    rc.Add(new Region("102010","鞍山","市","City"));
                    rc.Add(new Region("102011","锦州","市","City"));
                    rc.Add(new Region("102012","辽河","市","City"));
                    rc.Add(new Region("102013","辽阳","市","City"));
                    rc.Add(new Region("102014","营口","市","City"));
                    rc.Add(new Region("102015","瓦房店","市","City"));
                    rc.Add(new Region("102016","盘锦","市","City"));
                    rc.Add(new Region("102017","铁岭","市","City"));
                    rc.Add(new Region("102018","兴隆","市","City"));
                    rc.Add(new Region("102101","呼和浩特","市","City"));
                    rc.Add(new Region("102102","包头","市","City"));
                    rc.Add(new Region("102103","赤峰","市","City"));
                    rc.Add(new Region("102104","通辽","市","City"));
                    rc.Add(new Region("102105","乌海","市","City"));
                    rc.Add(new Region("102106","东胜","市","City"));
                    rc.Add(new Region("102107","海拉尔","市","City"));
                    rc.Add(new Region("102108","鄂尔多斯","市","City"));
                    rc.Add(new Region("102109","临河","市","City"));
                    rc.Add(new Region("102110","呼市","市","City"));
                    rc.Add(new Region("102111","集宁","市","City"));
                    rc.Add(new Region("102112","呼伦贝尔","市","City"));
                    rc.Add(new Region("102113","巴盟","市","City"));
                    rc.Add(new Region("102114","兴安盟","市","City"));
                    rc.Add(new Region("102115","牙克石","市","City"));
                    rc.Add(new Region("102116","乌兰浩特","市","City"));
                    rc.Add(new Region("102117","锡盟","市","City"));
                    rc.Add(new Region("102118","锡林浩特","市","City"));
                    rc.Add(new Region("102201","银川","市","City"));
                    rc.Add(new Region("102202","吴忠","市","City"));
                    rc.Add(new Region("102203","固原","市","City"));
                    rc.Add(new Region("102204","宁夏","市","City"));
                    rc.Add(new Region("102301","西宁","市","City"));
                    rc.Add(new Region("102302","格尔木","市","City"));
                    rc.Add(new Region("102303","青海","市","City"));
                    rc.Add(new Region("102322","新郑","市","City"));
                    rc.Add(new Region("102401","济南","市","City"));
                    rc.Add(new Region("102402","青岛","市","City"));
                    rc.Add(new Region("102403","烟台","市","City"));
                    rc.Add(new Region("102404","威海","市","City"));
                    rc.Add(new Region("102405","潍坊","市","City"));
                    rc.Add(new Region("102406","泰安","市","City"));
                    rc.Add(new Region("102407","枣庄","市","City"));
                    rc.Add(new Region("102408","招远","市","City"));
                    rc.Add(new Region("102409","淄博","市","City"));
                    rc.Add(new Region("102410","东营","市","City"));
                    rc.Add(new Region("102411","高密","市","City"));
                    rc.Add(new Region("102412","菏泽","市","City"));
                    rc.Add(new Region("102413","滨州","市","City"));
                    rc.Add(new Region("102414","聊城","市","City"));
                    rc.Add(new Region("102415","龙口","市","City"));
                    rc.Add(new Region("102416","莱州","市","City"));
                    rc.Add(new Region("102417","临沂","市","City"));
                    rc.Add(new Region("102418","济宁","市","City"));
                    rc.Add(new Region("102419","青州","市","City"));
                    rc.Add(new Region("102420","日照","市","City"));
                    rc.Add(new Region("102421","荣成","市","City"));
                    rc.Add(new Region("102422","邵东","市","City"));
                    rc.Add(new Region("102423","寿光","市","City"));
                    rc.Add(new Region("102424","文登","市","City"));
                    rc.Add(new Region("102425","滕州","市","City"));
                    rc.Add(new Region("102426","烟威","市","City"));
                    rc.Add(new Region("102427","沂水","市","City"));
                    rc.Add(new Region("102428","荷泽","市","City"));
                    rc.Add(new Region("102429","平度","市","City"));
                    rc.Add(new Region("102430","即墨","市","City"));
                    rc.Add(new Region("102431","胶南","市","City"));
                    rc.Add(new Region("102432","莱芜","市","City"));
                    rc.Add(new Region("102433","莱西","市","City"));
                    rc.Add(new Region("102434","莱阳","市","City"));
                    rc.Add(new Region("102435","德州","市","City"));
                    rc.Add(new Region("102501","太原","市","City"));
                    rc.Add(new Region("102502","大同","市","City"));
                    rc.Add(new Region("102503","晋城","市","City"));
                    rc.Add(new Region("102504","晋中","市","City"));
                    rc.Add(new Region("102505","临汾","市","City"));
                    rc.Add(new Region("102506","长治","市","City"));
                    rc.Add(new Region("102507","运城","市","City"));
                    rc.Add(new Region("102508","榆次","市","City"));
                    rc.Add(new Region("102509","孝义","市","City"));
                    rc.Add(new Region("102510","忻州","市","City"));
                    rc.Add(new Region("102511","介休","市","City"));
                    rc.Add(new Region("102512","离石","市","City"));
                    rc.Add(new Region("102513","候马","市","City"));
                    rc.Add(new Region("102514","洪洞","市","City"));
                    rc.Add(new Region("102515","侯马","市","City"));
                    rc.Add(new Region("102516","合津","市","City"));
                    rc.Add(new Region("102517","汾阳","市","City"));
                    rc.Add(new Region("102518","阳泉","市","City"));
                    rc.Add(new Region("102519","朔州","市","City"));
                    rc.Add(new Region("102520","吕梁","市","City"));
                    rc.Add(new Region("102601","西安","市","City"));
                    rc.Add(new Region("102602","咸阳","市","City"));
                    rc.Add(new Region("102603","渭南","市","City"));
                    rc.Add(new Region("102604","榆林","市","City"));
                    rc.Add(new Region("102605","宝鸡","市","City"));
                    rc.Add(new Region("102606","安康","市","City"));
                    rc.Add(new Region("102607","汉中","市","City"));
                    rc.Add(new Region("102608","延安","市","City"));
                    rc.Add(new Region("102609","韩城","市","City"));
                    rc.Add(new Region("100201","上海","市","City"));
                    rc.Add(new Region("102701","成都","市","City"));
                    rc.Add(new Region("102702","绵阳","市","City"));
                    rc.Add(new Region("102703","遂宁","市","City"));
                    rc.Add(new Region("102704","攀枝花","市","City"));
                    rc.Add(new Region("102705","西昌","市","City"));
                    rc.Add(new Region("102706","宜宾","市","City"));
                    rc.Add(new Region("102707","雅安","市","City"));
                    rc.Add(new Region("102708","自贡","市","City"));
                    rc.Add(new Region("102709","资阳","市","City"));
                    rc.Add(new Region("102710","广元","市","City"));
                    rc.Add(new Region("102711","德阳","市","City"));
                    rc.Add(new Region("102712","乐山","市","City"));
                    rc.Add(new Region("102713","南充","市","City"));
                    rc.Add(new Region("102714","眉山","市","City"));
                    rc.Add(new Region("102715","峨眉山","市","City"));
                    rc.Add(new Region("102716","巴中","市","City"));
                    rc.Add(new Region("102717","泸州","市","City"));
                    rc.Add(new Region("102718","绵竹","市","City"));
                    rc.Add(new Region("102719","内江","市","City"));
                    rc.Add(new Region("102720","荣县","市","City"));
                    rc.Add(new Region("102721","武候","市","City"));
                    rc.Add(new Region("100401","天津","市","City"));
                    rc.Add(new Region("102801","拉萨","市","City"));
                    rc.Add(new Region("102802","阿克苏","市","City"));
                    rc.Add(new Region("102803","日喀则","市","City"));
                    rc.Add(new Region("102804","山南","市","City"));
                    rc.Add(new Region("102901","乌鲁木齐","市","City"));
                    rc.Add(new Region("102902","喀什","市","City"));
                    rc.Add(new Region("102903","克拉玛依","市","City"));
                    rc.Add(new Region("102904","库尔勒","市","City"));
                    rc.Add(new Region("102905","奎屯","市","City"));
                    rc.Add(new Region("102906","哈密","市","City"));
                    rc.Add(new Region("102907","吐鲁番","市","City"));
                    rc.Add(new Region("102908","伊宁","市","City"));
                    rc.Add(new Region("102909","博乐","市","City"));
                    rc.Add(new Region("102910","石河子","市","City"));
                    rc.Add(new Region("102911","乌市","市","City"));
                    rc.Add(new Region("102912","塔城","市","City"));
                    rc.Add(new Region("102913","昌吉","市","City"));
                    rc.Add(new Region("102914","巴州库尔勒","市","City"));
                    rc.Add(new Region("102915","阿勒泰","市","City"));
                    rc.Add(new Region("102916","阿图什","市","City"));
                    rc.Add(new Region("102917","巴音郭楞蒙古族自治州","市","City"));
                    rc.Add(new Region("103001","昆明","市","City"));
                    rc.Add(new Region("103002","玉溪","市","City"));
                    rc.Add(new Region("103003","曲靖","市","City"));
                    rc.Add(new Region("103004","大理","市","City"));
                    rc.Add(new Region("103005","开远","市","City"));
                    rc.Add(new Region("103006","版纳","市","City"));
                    rc.Add(new Region("103007","保山","市","City"));
                    rc.Add(new Region("103008","楚雄","市","City"));
                    rc.Add(new Region("103009","个旧","市","City"));
                    rc.Add(new Region("103010","潞西","市","City"));
                    rc.Add(new Region("103011","临沧","市","City"));
                    rc.Add(new Region("103012","金山","市","City"));
                    rc.Add(new Region("103013","健中冈","市","City"));
                    rc.Add(new Region("103014","文山","市","City"));
                    rc.Add(new Region("103015","西双版纳","市","City"));
                    rc.Add(new Region("103016","思茅","市","City"));
                    rc.Add(new Region("103017","云南","市","City"));
                    rc.Add(new Region("103018","昭通","市","City"));
                    rc.Add(new Region("103019","州芒","市","City"));
                    rc.Add(new Region("103101","杭州","市","City"));
                    rc.Add(new Region("103102","宁波","市","City"));
                    rc.Add(new Region("103103","温州","市","City"));
                    rc.Add(new Region("103104","黄岩","市","City"));
                    rc.Add(new Region("103105","嘉兴","市","City"));
                    rc.Add(new Region("103106","金华","市","City"));
                    rc.Add(new Region("103107","仅华","市","City"));
                    rc.Add(new Region("103108","乐清","市","City"));
                    rc.Add(new Region("103109","丽水","市","City"));
                    rc.Add(new Region("103110","东阳","市","City"));
                    rc.Add(new Region("103111","湖州","市","City"));
                    rc.Add(new Region("103112","衢州","市","City"));
                    rc.Add(new Region("103113","瑞安","市","City"));
                    rc.Add(new Region("103114","平阳","市","City"));
                    rc.Add(new Region("103115","台州","市","City"));
                    rc.Add(new Region("103116","绍兴","市","City"));
                    rc.Add(new Region("103117","萧山","市","City"));
                    rc.Add(new Region("103118","永康","市","City"));
                    rc.Add(new Region("103119","义乌","市","City"));
                    rc.Add(new Region("103120","舟山","市","City"));
                    rc.Add(new Region("103121","长兴","市","City"));
                    rc.Add(new Region("103122","诸暨","市","City"));
                    rc.Add(new Region("103123","诸市","市","City"));
                    rc.Add(new Region("103124","浙江","市","City"));
                    rc.Add(new Region("103125","玉环","市","City"));
                    rc.Add(new Region("103126","余杭","市","City"));
                    rc.Add(new Region("103127","余姚","市","City"));
                    rc.Add(new Region("103128","永嘉","市","City"));
                    rc.Add(new Region("103129","嵊州","市","City"));
                    rc.Add(new Region("103130","上虞","市","City"));
                    rc.Add(new Region("103131","温岭","市","City"));
                    rc.Add(new Region("103132","桐庐","市","City"));
                    rc.Add(new Region("103133","天台","市","City"));
                    rc.Add(new Region("103134","建德","市","City"));
                    rc.Add(new Region("103135","浒山","市","City"));
                    rc.Add(new Region("103136","康桥","市","City"));
                    rc.Add(new Region("103137","临安","市","City"));
                    rc.Add(new Region("103138","龙游","市","City"));
                    rc.Add(new Region("103139","临海","市","City"));
                    rc.Add(new Region("103140","德清","市","City"));
                    rc.Add(new Region("103141","富阳","市","City"));
                    rc.Add(new Region("103142","仓南","市","City"));
                    rc.Add(new Region("103143","安吉","市","City"));
                    rc.Add(new Region("103144","慈溪","市","City"));
                    rc.Add(new Region("100301","重庆","市","City"));
                    rc.Add(new Region("100302","永川","市","City"));
                    rc.Add(new Region("100303","奉节","市","City"));
                    rc.Add(new Region("100304","涪陵","市","City"));
                    rc.Add(new Region("100305","江津","市","City"));
                    // No four-digit entry "1035" exists, so GetParentByCityId("103501") returns
                    // null, and GetNameByID("103501") collects this entry, finds no parent, and
                    // returns only this entry's own name.
                    rc.Add(new Region("103501","其他","市","City"));
                    // These eight-digit county codes all begin with "100602", so
                    // GetChildList("100602") returns exactly these six entries, and
                    // GetParentByCityId on any of them returns the "100602" city.
                    rc.Add(new Region("10060201","湖里区","(县/区)","county"));
                    rc.Add(new Region("10060202","思明区","(县/区)","county"));
                    rc.Add(new Region("10060203","海沧区","(县/区)","county"));
                    rc.Add(new Region("10060204","集美区","(县/区)","county"));
                    rc.Add(new Region("10060205","翔安区","(县/区)","county"));
                    rc.Add(new Region("10060206","同安区","(县/区)","county"));
                    // These eleven codes sit under "100605". GetNameByID("10060501") collects
                    // "10060501", "100605", "1006" and "10" in that order, then reverses them so
                    // the country name comes first.
                    rc.Add(new Region("10060501","南靖","(县/区)","county"));
                    rc.Add(new Region("10060502","平和","(县/区)","county"));
                    rc.Add(new Region("10060503","华安","(县/区)","county"));
                    rc.Add(new Region("10060504","漳浦","(县/区)","county"));
                    rc.Add(new Region("10060505","云霄","(县/区)","county"));
                    rc.Add(new Region("10060506","长泰","(县/区)","county"));
                    rc.Add(new Region("10060507","东山","(县/区)","county"));
                    rc.Add(new Region("10060508","诏安","(县/区)","county"));
                    rc.Add(new Region("10060509","龙海市","(县/区)","county"));
                    rc.Add(new Region("10060510","芗城区","(县/区)","county"));
                    rc.Add(new Region("10060511","龙文区","(县/区)","county"));
                    // Ten-digit town codes under "10060501". With startlevel 4, GetNameByID keeps
                    // only codes longer than eight digits, so for "1006050101" it returns just
                    // this town's name with no ancestors.
                    rc.Add(new Region("1006050101","山城","镇","Town"));
                    rc.Add(new Region("1006050102","丰田","镇","Town"));
                    rc.Add(new Region("1006050103","靖城","镇","Town"));
                    rc.Add(new Region("1006050104","龙山","镇","Town"));
                    rc.Add(new Region("1006050105","金山","镇","Town"));
                    rc.Add(new Region("1006050106","和溪","镇","Town"));
                    rc.Add(new Region("1006050107","梅林","镇","Town"));
                    rc.Add(new Region("1006050108","书洋","镇","Town"));
                    rc.Add(new Region("1006050109","船场","镇","Town"));
                    rc.Add(new Region("1006050110","南坑","镇","Town"));
                    // Twelve-digit village codes under "1006050101", the deepest level present;
                    // GetList(5) maps to length 12 and returns these entries, and GetChildList on
                    // any of them returns null.
                    rc.Add(new Region("100605010101","葛山","村","Village"));
                    rc.Add(new Region("100605010102","汤坑","村","Village"));
                    rc.Add(new Region("100605010103","六安","村","Village"));
                    rc.Add(new Region("100605010104","下潘","村","Village"));
                    rc.Add(new Region("100605010105","土尾","村","Village"));
                    rc.Add(new Region("100605010106","下戴","村","Village"));
                    rc.Add(new Region("100605010107","元湖","村","Village"));
                    rc.Add(new Region("100605010108","桥头","村","Village"));
                    rc.Add(new Region("100605010109","东田","村","Village"));
                    rc.Add(new Region("100605010110","鸿钵","村","Village"));
                    rc.Add(new Region("100605010111","张渠","村","Village"));
                    rc.Add(new Region("100605010112","三卞","村","Village"));
                    rc.Add(new Region("100605010113","翠眉","村","Village"));
                    rc.Add(new Region("100605010114","山苑","村","Village"));
                    rc.Add(new Region("100605010115","坑尾","村","Village"));
                    rc.Add(new Region("100605010116","溪城","村","Village"));
                    rc.Add(new Region("100605010117","雁塔","村","Village"));
                    rc.Add(new Region("100605010118","坎仔头","村","Village"));
                    rc.Add(new Region("100605010119","山边","村","Village"));
                    rc.Add(new Region("100605010120","下碑","村","Village"));
                    rc.Add(new Region("100605010121","石美","村","Village"));
                    rc.Add(new Region("100605010122","和平","村","Village"));
                    rc.Add(new Region("100605010123","溪边","村","Village"));
                    rc.Add(new Region("100605010124","前山","村","Village"));
                    rc.Add(new Region("100605010125","五川","村","Village"));
                    rc.Add(new Region("100605010126","钟古","村","Village"));
                    rc.Add(new Region("100605010127","北仔顶","村","Village"));
                    rc.Add(new Region("100605010128","碧候","村","Village"));
                    rc.Add(new Region("100605010129","岩前","村","Village"));
                    // Because it is added last, this entry becomes the head of GetNameByID's
                    // reversed copy.
                    rc.Add(new Region("100605010130","其它","(村)","Village"));
                }
            }
            // Returned outside the lock. Every call after the first returns the same instance that
            // the first call filled.
            return rc;
        }
        #endregion
        #region 根据id获得地区列表

        /// <summary>
        /// 按级别返回
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public IList<Region> GetList(int level)
        {
            // Stays null unless some entry matches, so callers get null rather than an empty list
            // when no code has the requested length.
            List<Region> ls = null;
            // Turns the level number into the code length to match, two digits per level.
            switch (level)
            {
                // Level 1 selects four-digit codes (the provinces); levels 2 to 5 follow at six,
                // eight, ten and twelve digits.
                case 1:
                    level = 4;
                    break;
                case 2:
                    level = 6;
                    break;
                case 3:
                    level = 8;
                    break;
                case 4:
                    level = 10;
                    break;
                case 5:
                    level = 12;
                    break;
                // Zero, negative numbers and anything above 5 all fall through to two-digit codes,
                // so GetList(0) and GetList(9) both return the countries.
                default:
                    level = 2;
                    break;
            }
            // The cast works because a Collection created with its parameterless constructor wraps
            // a List<Region>. lr is that backing list itself.
            List<Region> lr = (List<Region>)this.Items;
            // The countries lead the list CollectionBuilder fills, so this flip never runs on it
            // and results come in the order CollectionBuilder added them. On an empty collection,
            // lr[0] throws ArgumentOutOfRangeException.
            if (lr[0].RegionId.Length > 2)
            {
                lr.Reverse();
            }
            // Matching is by code length alone. GetList(2) returns every six-digit code across all
            // provinces, including "103501", which has no province entry.
            foreach (Region r in lr)
            {
                if (r.RegionId.Length == level)
                {
                    if (ls == null)
                    {
                        ls = new List<Region>();
                    }
                    if (r != null)
                    {
                        ls.Add(r);
                    }
                }
            }
            // Null only when nothing matched; for the data CollectionBuilder adds, every level
            // from 0 to 5 has at least one entry.
            return ls;
        }
        /// <summary>
        /// 子栏目
        /// </summary>
        /// <param name="regionId"></param>
        /// <returns></returns>
        public IList<Region> GetChildList(string regionId)
        {

            // Null is returned both for a null or empty regionId and for a code with no children,
            // such as the village "100605010101" or the province "1001", whose only city "100101"
            // is its single child.
            List<Region> ls = null;
            if (!string.IsNullOrEmpty(regionId))
            {
                // Uses the same backing-list cast and flip test as GetList.
                List<Region> lr = (List<Region>)this.Items;
                // Same rule as GetList: flip only when the head code is longer than two digits. On
                // an empty collection, lr[0] throws.
                if (lr[0].RegionId.Length > 2)
                {
                    lr.Reverse();

                }
                foreach (Region r in lr)
                {
                    // A child's code is exactly two characters longer than regionId and starts
                    // with it. For "100605" this matches "10060501" through "10060511" but not the
                    // ten-digit towns under them, which are four characters longer. Passing "1"
                    // selects two-character codes starting with "1", which are the countries here.
                    if ((r.RegionId.Length - regionId.Length == 2) && (r.RegionId.IndexOf(regionId) == 0))
                    {
                        if (ls == null)
                        {
                            ls = new List<Region>();
                        }
                        if (r != null)
                        {
                            ls.Add(r);
                        }
                    }
                }
            }
            // Children come back in the current list order, which is insertion order after the
            // flip above.
            return ls;
        }
        /// <summary>
        /// 父栏目
        /// </summary>
        /// <param name="regionId"></param>
        /// <returns></returns>
        public Region GetParentByCityId(string regionId)
        {
            // The parent code is the input without its last two characters: "1006050101" gives
            // "10060501", the county entry. Null, empty and codes of two characters or fewer
            // return null, since countries have no parent.
            Region r = null;
            if (!string.IsNullOrEmpty(regionId) && regionId.Length > 2)
            {
                // GetRegionById does an exact match on the trimmed code. The result is null when
                // no entry carries it, as for "103501", whose "1035" is absent.
                r = GetRegionById(regionId.Substring(0, regionId.Length - 2));
            }
            // The returned object is the entry stored in the shared collection, so changes to it
            // are seen by every caller.
            return r;
        }
        #endregion
        /// <summary>
        /// 根据ID获取地区名称
        /// </summary>
        /// <param name="regionId">地区ID</param>
        /// <returns></returns>
        public Region GetRegionById(string regionId)
        {
            // Null or empty input returns null without scanning.
            if (string.IsNullOrEmpty(regionId)) return null;
            // A linear scan with ordinal string equality in the order CollectionBuilder added the
            // entries; the first match wins.
            for (int i = 0; i < this.Count; i++)
            {
                if (this.Items[i].RegionId == regionId) return this.Items[i];
            }
            // No trimming or prefix matching is done; a code with a trailing space or a partial
            // code returns null.
            return null;
        }
        /// <summary>
        /// Returns the code of the first entry whose name equals regionName exactly, or
        /// string.Empty on a miss or on empty input. Names repeat across levels, and the first in
        /// the order CollectionBuilder added them wins: "北京" gives the province "1001", not the
        /// city "100101".
        /// </summary>
        public string GetIDByName(string regionName)
        {
            // Empty rather than null marks a miss. The result can be passed straight to
            // GetRegionById, which returns null for empty input.
            string regionId = string.Empty;
            if (string.IsNullOrEmpty(regionName)) return regionId;
            for (int i = 0; i < this.Count; i++)
            {
                // Ordinal comparison with no trimming; a name with a type suffix, such as one
                // built by GetNameByID with IsRegionType, will not match.
                if (this.Items[i].RegionName == regionName)
                {
                    regionId = this.Items[i].RegionId;
                    // Stops at the first hit, which is why the result depends on the list's
                    // current order.
                    break;
                }
            }
            return regionId;
        }
        /// <summary>
        /// 获得地区简名，例如“浙江 宁波”返回“宁波”
        /// </summary>
        /// <param name="regionId"></param>
        /// <returns></returns>
        public string GetShortNameByID(string regionId)
        {
            // Walks the collection through its enumerator and returns the name of the first entry
            // with this code, so "103102" gives only its own name without the province. Unlike
            // GetRegionById, it returns string.Empty rather than null on a miss.
            foreach (Region r in this)
            {
                // A null regionId fails every Equals test instead of throwing, so it also falls
                // through to string.Empty.
                if (r.RegionId.Equals(regionId))
                    return r.RegionName;
            }
            return string.Empty;

        }
        /// <summary>
        /// 获得地区名，例如传参为浙江宁波，返回浙江宁波
        /// </summary>
        /// <param name="regionId"></param>
        /// <param name="startlevel">开始级别，当前值最大为5</param>
        /// <param name="IsRegionType"></param>
        /// <param name="lr">实体类</param>
        /// <returns></returns>
        public string GetNameByID(string regionId, int startlevel, bool IsRegionType, ref List<Region> lr)
        {
            // regionId must not be null, because Length is read before any other check. Codes
            // shorter than two characters and negative start levels return string.Empty without
            // touching lr.
            if (regionId.Length < 2 || startlevel < 0)
            {
                return string.Empty;
            }
            // Start levels above 5 are clamped to 5, which lets through only codes longer than ten
            // digits, that is, villages.
            startlevel = startlevel > 5 ? 5 : startlevel;
            string name = string.Empty;
            // A copy of the backing list, so the flip below leaves the shared collection as it is
            // for all callers.
            List<Region> lrs = new List<Region>(this.Items);
            // The opposite test to GetList: while a country is at the head, the list is flipped so
            // the longest codes lead. Because CollectionBuilder added codes in blocks of rising
            // length, after the flip every code comes before all shorter ones. The pass below can
            // then find a code and, further along, its parent.
            if ((lrs[0]).RegionId.Length == 2)
            {
                lrs.Reverse();
            }
            // Each match shortens regionId by two characters, so the pass next looks for the
            // parent. For "103102" it matches that code, then "1031", then "10", then stops.
            foreach (Region r in lrs)
            {
                // The length test applies startlevel: only codes longer than startlevel * 2 are
                // collected. With startlevel 1, "103102" yields the province and city but skips
                // the country; with startlevel 2, only the city. Once an ancestor fails the test,
                // regionId is no longer shortened, so nothing further is added.
                if (r.RegionId == regionId && r.RegionId.Length > startlevel * 2)
                {
                    // A list passed in by the caller is appended to rather than replaced. Entries
                    // it already holds are reversed along with the new ones and appear in the name
                    // built below.
                    if (lr == null)
                    {
                        lr = new List<Region>();
                    }
                    if (r != null)
                    {
                        lr.Add(r);
                    }

                    // After a two-character code is taken there is no parent left, so the scan
                    // stops early instead of running to the end.
                    if (regionId.Length > 2)
                    {
                        // If the shortened code has no entry, as for "1035", the rest of the pass
                        // finds nothing, and the name holds only the levels found so far.
                        regionId = regionId.Substring(0, regionId.Length - 2);
                    }
                    else
                        break;
                }
            }
            // Null here means nothing was collected: either the code is unknown, or it is not
            // longer than startlevel * 2.
            if (lr == null)
            {
                return string.Empty;
            }
            // The chain was collected child first. Reversing it puts the topmost ancestor first,
            // both for the name and in the list the caller gets back through lr.
            lr.Reverse();
            foreach (Region r in lr)
            {
                // Without types, each name is followed by a space. With IsRegionType, each name is
                // followed directly by its RegionTypeName, with no space between the parts.
                name += r.RegionName + (IsRegionType == true ? r.RegionTypeName : " ");
            }
            // Trim drops the trailing space after the last name. For "10060501" at startlevel 0,
            // the chain 中国, 福建, 漳州, 南靖 becomes "中国 福建 漳州 南靖".
            return name.Trim();

        }
        /// <summary>
        /// 例如“浙江 宁波”
        /// </summary>
        /// <param name="regionId"></param>
        /// <returns></returns>
        public string GetNameByID(string regionId)
        {
            // Starts at level 0 with no type names, so the country is included: "103102" gives the
            // country, province and city names separated by single spaces.
            return GetNameByID(regionId, 0, false);
        }
        /// <summary>
        /// 获得地区名，例如传参为浙江宁波，返回浙江宁波
        /// </summary>
        /// <param name="regionId"></param>
        /// <param name="IsRegionType"></param>
        /// <returns></returns>
        public string GetNameByID(string regionId, int startlevel, bool IsRegionType)
        {
            // A null list makes the four-argument overload create its own. The collected Region
            // chain is then discarded, and only the string is returned.
            List<Region> lr = null;
            return GetNameByID(regionId, startlevel, IsRegionType, ref lr);
        }
    }
}
