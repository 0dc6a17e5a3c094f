/*
 * Tests the shop flow through GUI taps and drags: opening the shop stops drag control until the
 * shop closes, cancelling the buy dialog returns to the shop, and each spinner type is bought at
 * its price. Buy opens the shop, picks a type, checks that the dialog shows that type's sprite,
 * slides the R channel to 0.25 and accepts.
 */
using UnityEngine;
using Xunit;

public class ShopTests : GameTest {
    [Fact]
    public void ShopPausesOffersEachSpinnerAtItsPriceAndSellsItInTheSliderColour() {
        Play();
        Run("tap OnOpenShop", "wait 1");
        Assert.Equal(1f, Gui._shopDialog.transform.localScale.x);
        Vector3 at = Player.transform.position;
        // While the shop is open, a drag from the player must leave its position unchanged.
        Run("drag " + Pixel(Player) + " 400 400");
        Assert.Equal(at, Player.transform.position);
        Run("tap OnBuyBasicSpinner", "wait 0.5", "tap OnBuySpinnerDialogCancel", "wait 0.7");
        Assert.Equal(0f, Gui._buySpinnerDialog.transform.localScale.x);
        Assert.Equal(1f, Gui._shopDialog.transform.localScale.x);
        Run("tap OnCloseShop", "wait 1");
        Run("drag " + Pixel(Player) + " 400 400");
        Assert.NotEqual(at, Player.transform.position);

        // Each tuple pairs a spinner type with its price; one coin short opens the no-coins
        // dialog, and five coins over leaves exactly 5 coins after buying.
        foreach ((string type, int price) in new[] { ("Basic", 100), ("Double", 200), ("Long", 300), ("Pointed", 400) }) {
            GameController.instance.Coins = price - 1;
            Buy(type);
            Assert.Equal(1f, Gui._noCoinsDialog.transform.localScale.x);
            Run("tap OnGetCoinsDialogCancel", "wait 1");

            GameController.instance.Coins = price + 5;
            Buy(type);
            Assert.Equal("5", Gui._coins.text);
            Assert.Equal(type + "(Clone)", Player.name);
            // The slide of R to 0.25 in Buy is why the bought spinner's colour is (0.25, 1, 1).
            Assert.Equal(new Color(0.25f, 1, 1), Player.GetComponent<SpriteRenderer>().color);
        }
    }

    void Buy(string type) {
        Run("tap OnOpenShop", "wait 1", "tap OnBuy" + type + "Spinner", "wait 0.5");
        Assert.Equal(type, Gui._buySpinnerDialogSpinner.sprite.name);
        Run("slide R 0.25", "tap OnBuySpinnerDialogAccept", "wait 1");
    }
}
