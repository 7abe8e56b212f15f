/*
 * Drives the catalogue screen with scripted clicks and waits, then compares what each scroll list
 * shows, row by row and in order, after each step. Column turns a list into one comma-separated
 * string of row text, thumbnail size and a highlight mark, so a single assertion checks a whole
 * column. Most tests start level 1 and either use the price lists on disk or add a price list in
 * memory through the catalogue's listini. One test parses variant JSON directly through
 * GETVersione without starting the game, and another reaches a private flag by reflection to
 * change where the add button leads.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using LitJson;
using RoomHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class CatalogueTests
    {
        /// <summary>The active rows of a list in order: text, thumbnail size, "*" when highlighted.</summary>
        static string Column(string content)
        {
            Transform t = Game.Find<Transform>(content);
            var rows = new List<string>();
            for (int i = 0; i < t.childCount; i++)
            {
                GameObject row = t.GetChild(i).gameObject;
                // Inactive children are left out, so only rows the list is showing take part in
                // the comparison.
                if (!row.activeSelf) continue;
                UI_ContentItem item = row.GetComponent<UI_ContentItem>();
                // A row with no content_image, or whose image has no texture, is reported by its
                // text alone.
                Texture thumb = item.content_image != null ? item.content_image.texture : null;
                // A row reading LINEA with a 120x90 thumbnail and an Image tinted away from white
                // gives "LINEA 120x90*"; a white Image adds no mark.
                rows.Add(item.content_text.text + (thumb != null ? " " + thumb.width + "x" + thumb.height : "") + (row.GetComponent<Image>().color != Color.white ? "*" : ""));
            }
            return string.Join(",", rows);
        }

        [Fact]
        public void BrowsesBothPriceListsDownToTheVariants()
        {
            Game.StartLevel1();
            Game.Run("click AddItemButton", "wait 0.5");
            Assert.True(Game.Active("BrandPanel"));
            // The home button is disabled while the catalogue is open; the last test checks that
            // it is enabled again once the catalogue is closed.
            Assert.False(Game.Find<Button>("HomeButton").interactable);
            // Before any price list is picked, only the list names are shown and none is
            // highlighted.
            Assert.Equal("CASA,STUDIO", Column("ListScrollContent"));

            // Each click is followed by half a second of waiting, so the column that click fills
            // is complete before the next click.
            Game.Run("click CreateListFromJSON_casa", "wait 0.5", "click CreateCategoryFromJSON_sofas", "wait 0.5", "click PRODUCT_linea", "wait 0.5");
            // The chosen list, category and model rows carry the highlight mark, while the version
            // rows never do.
            Assert.Equal("CASA*,STUDIO", Column("ListScrollContent"));
            Assert.Equal("SOFAS*,ARMCHAIRS,TABLES", Column("CategoryScrollContent"));
            Assert.Equal("LINEA 120x90*", Column("ModelScrollContent"));
            Assert.Equal("L01 100x75,L02 100x75", Column("VersionScrollContent"));
            Assert.Equal("CASA > SOFAS > LINEA", Game.Text("SelectedPath"));

            // Picking sofas and then chairs in the second list moves the highlight to CHAIRS, and
            // the models shown are those of chairs.
            Game.Run("click CreateListFromJSON_studio", "wait 0.5", "click CreateCategoryFromJSON_sofas", "wait 0.5", "click CreateCategoryFromJSON_chairs", "wait 0.5", "click PRODUCT_piuma", "wait 0.5");
            Assert.Equal("CASA,STUDIO*", Column("ListScrollContent"));
            Assert.Equal("SOFAS,CHAIRS*,BEDS", Column("CategoryScrollContent"));
            Assert.Equal("PIUMA 120x90*", Column("ModelScrollContent"));
            Assert.Equal("P01 100x75", Column("VersionScrollContent"));
            Assert.Equal("STUDIO > CHAIRS > PIUMA", Game.Text("SelectedPath"));
            // The browsing must not log any error on the way.
            Assert.Empty(Game.Errors());
        }

        [Fact]
        public void CategoriesPutSofaFirstChairSecondAndTheRestAfter()
        {
            Game.StartLevel1();
            var catalogue = GestioneListiniModelloVersione.Instance;
            // The types are added as tables, armchairs, beds, sofas, so the expected column shows
            // the sort: sofas then armchairs go to the front, and tables and beds follow in the
            // order they were added.
            var list = new GammaListino { _name = "shop" };
            foreach (string type in new[] { "tables", "armchairs", "beds", "sofas" })
                list.types.Add(type, new GammaType { _name = type });
            catalogue.listini.Add("shop", list);
            // The categories are generated straight from the catalogue before the panel is opened;
            // opening it then shows them.
            catalogue.GenerateCategoryFromButton("shop");
            Game.Run("click AddItemButton", "wait 0.5");
            Assert.Equal("SOFAS,ARMCHAIRS,TABLES,BEDS", Column("CategoryScrollContent"));
        }

        [Fact]
        public void AListBuiltFrameByFrameKeepsToItsOwnKeysAndGivesWayToTheNextOne()
        {
            Game.StartLevel1();
            var catalogue = GestioneListiniModelloVersione.Instance;
            var shop = new GammaListino { _name = "shop" };
            foreach (string type in new[] { "sofas", "beds" })
                shop.types.Add(type, new GammaType { _name = type });
            foreach (string name in new[] { "a", "b", "c" })
            {
                var model = new GammaModello { _name = name };
                // Each sofa model gets three versions named by its upper-cased name and a number,
                // such as A1, A2, A3, all using the thumbnail name none.png.
                for (int n = 1; n <= 3; n++) model.versions.Add(new GammaVersione { _name = name.ToUpper() + n, thumbName = "none.png" });
                shop.types["sofas"].models.Add(name, model);
            }
            // The beds type gets a single model with no versions, so a beds click fills the model
            // column with just D.
            shop.types["beds"].models.Add("d", new GammaModello { _name = "d" });
            catalogue.listini.Add("shop", shop);

            // Each click comes while the list the one before it started is still being built.
            Game.Run("click AddItemButton", "wait 0.5", "click CreateListFromJSON_casa", "click CreateListFromJSON_studio", "wait 0.5");
            // Clicking studio right after casa leaves studio's categories, so the later list wins.
            Assert.Equal("SOFAS,CHAIRS,BEDS", Column("CategoryScrollContent"));
            catalogue.GenerateCategoryFromButton("shop");
            // Sofas and then beds are clicked with no wait between them, and only the beds model
            // remains.
            Game.Run("wait 0.5", "click CreateCategoryFromJSON_sofas", "click CreateCategoryFromJSON_beds", "wait 0.5");
            Assert.Equal("D 256x256", Column("ModelScrollContent"));
            // A list click straight after a category click does not stop the sofa models from
            // being shown.
            Game.Run("click CreateCategoryFromJSON_sofas", "click CreateListFromJSON_casa", "wait 0.5");
            Assert.Equal("A 256x256,B 256x256,C 256x256", Column("ModelScrollContent"));

            catalogue.GenerateCategoryFromButton("shop");
            // A model click followed at once by a category click still leaves that model's
            // versions in the version column.
            Game.Run("wait 0.5", "click CreateCategoryFromJSON_sofas", "wait 0.5", "click PRODUCT_a", "click CreateCategoryFromJSON_beds", "wait 0.5");
            Assert.Equal("A1 256x256,A2 256x256,A3 256x256", Column("VersionScrollContent"));
            // Of two model clicks in a row, the second one's versions are the ones shown.
            Game.Run("click CreateCategoryFromJSON_sofas", "wait 0.5", "click PRODUCT_a", "click PRODUCT_b", "wait 0.5");
            Assert.Equal("B1 256x256,B2 256x256,B3 256x256", Column("VersionScrollContent"));
            Assert.Empty(Game.Errors());
        }

        [Fact]
        public void VariantsReadBothPartLayouts()
        {
            // The component is created on its own here; GETVersione is called without a running
            // level.
            var catalogue = new GameObject("Catalogue").AddComponent<GestioneListiniModelloVersione>();
            // The first variant uses the parts layout, with an array of materials and a
            // standard_material. The second uses custom_parts and accessory_parts, each with one
            // material category and a default written as category|name.
            JsonData v = JsonMapper.ToObject(@"[
                {'code':'A1','thumb':'a1.png','description':'d','asset':'a1.bundle','subfamily':'s','parts':[
                    {'name':'seat','materials':['cotone|blu','cotone|rosso','lino|grigio'],'standard_material':'cotone|Blu'},
                    {'name':'top','materials':['lino|grigio'],'standard_material':'none','light':'false'}]},
                {'code':'B1','thumb':'b1.png','description':'d','asset':'b1.bundle','subfamily':'s',
                    'custom_parts':[{'name':'seat','materials':'cotone','default':'cotone|Rosso'}],
                    'accessory_parts':[{'name':'stitch','materials':'stitching','default':'stitching|bianco'},
                                       {'name':'trim','materials':'lether_nolight','default':''}]}]");

            GammaVersione a = catalogue.GETVersione(v[0]);
            // The asset name is the subfamily, an underscore and the code: "s" and "A1" give
            // "s_A1".
            Assert.Equal(new[] { "A1", "a1.png", "a1.bundle", "s_A1" }, new[] { a._name, a.thumbName, a.nameRisource, a.assetName });
            GammaBloccoRivestimenti seat = a.partiDaRivestire[0], top = a.partiDaRivestire[1];
            // Materials are grouped by the category before the bar, so cotone holds blu and rosso,
            // and lino|grigio goes under lino.
            Assert.Equal(new[] { "blu", "rosso" }, seat.usableMaterials["cotone"]);
            // "cotone|Blu" is split into category cotone and name blu, with the name lower-cased,
            // and the part's name becomes its first mesh name.
            Assert.Equal(new[] { "cotone", "blu", "seat" }, new[] { seat.default_mat_category, seat.default_mat_name, seat.allBlockMesh[0] });
            Assert.True(seat.light && !seat.oneMaterial && !seat.isAccessories);
            // A standard_material of "none" leaves both default fields as the string "null".
            Assert.Equal(new[] { "null", "null" }, new[] { top.default_mat_category, top.default_mat_name });
            // With light "false" the part is not lit, and with a single material listed it counts
            // as one-material; seat lists three, so it does not.
            Assert.True(!top.light && top.oneMaterial);

            List<GammaBloccoRivestimenti> b = catalogue.GETVersione(v[1]).partiDaRivestire;
            Assert.Equal(3, b.Count);
            // A custom part gets the material name "none" and takes its default from the default
            // field, split at the bar and lower-cased.
            Assert.Equal(new[] { "none", "cotone", "rosso" }, new[] { b[0].material_name, b[0].default_mat_category, b[0].default_mat_name });
            Assert.True(b[1].isAccessories);
            // An accessory part named by a single category takes that category as its material
            // name, its default category and its only available material.
            Assert.Equal(new[] { "stitching", "stitching", "bianco" }, new[] { b[1].material_name, b[1].default_mat_category, b[1].default_mat_name });
            Assert.Equal(new[] { "stitching" }, b[1].availableMaterials);
            // For "lether_nolight" the material name becomes "lethers_nolight" while the category
            // keeps the given string; the empty default gives "null", and the part is not marked
            // as an accessory.
            Assert.Equal(new[] { "lethers_nolight", "lether_nolight", "null" }, new[] { b[2].material_name, b[2].default_mat_category, b[2].default_mat_name });
            Assert.False(b[2].isAccessories);
        }

        [Fact]
        public void AModelsVariantFileIsReadOnce()
        {
            Settings s = Game.StartLevel1();
            Game.Run("click AddItemButton", "wait 0.5", "click CreateListFromJSON_casa", "wait 0.5", "click CreateCategoryFromJSON_sofas", "wait 0.5", "click PRODUCT_linea", "wait 0.5");
            // The model's variant file is replaced with text that is not JSON after it has been
            // read once.
            File.WriteAllText(Path.Combine(s.DataPath, "casa", "linea", "linea.json"), "not json");
            Game.Run("click PRODUCT_linea", "wait 0.5");
            // The same versions still appear and no error is logged, so the second click uses the
            // data read the first time and does not parse the file again.
            Assert.Equal("L01 100x75,L02 100x75", Column("VersionScrollContent"));
            Assert.Empty(Game.Errors());
        }

        [Fact]
        public void AddButtonPulseScrollsAndThumbWorkOnTheCatalogue()
        {
            Game.StartLevel1();
            var catalogue = GestioneListiniModelloVersione.Instance;
            GUIManager gui = GUIManager.Instance;
            // The private flag is set through reflection; with it set, the add button opens the
            // version panel in place of the brand panel, and a second press returns to the brand
            // panel.
            FieldInfo schematic = typeof(GestioneListiniModelloVersione).GetField("lastCreatediSSchematic", BindingFlags.NonPublic | BindingFlags.Instance);
            schematic.SetValue(catalogue, true);
            Game.Run("click AddItemButton");
            Assert.True(Game.Active("VersionPanel") && !Game.Active("BrandPanel"));
            Game.Run("click AddItemButton");
            Assert.True(Game.Active("BrandPanel") && !Game.Active("VersionPanel"));

            gui.PulseAdditem();
            // About 0.6 s into the pulse the normal colour's blue channel has dropped below 0.6,
            // and 0.35 s later it is back above 0.8.
            Game.Run("wait 0.6");
            Assert.True(gui.addItemButton.colors.normalColor.b < 0.6f);
            Game.Run("wait 0.35");
            Assert.True(gui.addItemButton.colors.normalColor.b > 0.8f);

            Game.Run("click CatalogueClose");
            Assert.True(Game.Find<Button>("HomeButton").interactable);
            gui.catScrollRect.normalizedPosition = gui.versionScrollRect.normalizedPosition = Vector2.one;
            // With the first and third flags set, both the category and version scroll rects
            // return from one to zero.
            gui.UpdateScroll(true, false, true);
            Assert.Equal(new[] { Vector2.zero, Vector2.zero }, new[] { gui.catScrollRect.normalizedPosition, gui.versionScrollRect.normalizedPosition });

            GridOBJ row = catalogue.ModelTemplate.GetComponent<GridOBJ>();
            // The thumbnail load is a coroutine, so the test waits three frames before checking
            // that the 100x75 image reaches both the row's main thumbnail and its version's thumb.
            catalogue.StartCoroutine(catalogue.LoadThumb(row, "casa/linea/linea_l01.png"));
            Game.Run("frames 3");
            Assert.Equal(new[] { 100, 75 }, new[] { row.mainThumb.texture.width, row.myV.thumb.height });
        }
    }
}
