/*
 * Checks two plain data types without the started game: a UI stack that drops a lone "Shop" push
 * but returns arrays whole, last in first out, and a currency state whose lifetime total grows
 * only with gains.
 */
using DataStructs;
using Xunit;

public class DataStructsTests
{
    [Fact]
    public void UIStackSkipsTopLevelScreensButKeepsArraysAndOrder()
    {
        UIStack stack = new UIStack();
        stack.Init();
        stack.Push("Main");
        stack.Push("Shop");
        stack.Push(new[] { "Shop", "Main" });
        stack.Push("Settings");
        Assert.Equal(new[] { "Settings" }, stack.Pop());
        Assert.Equal(new[] { "Shop", "Main" }, stack.Pop());
        Assert.Equal(new[] { "Main" }, stack.Pop());
        Assert.Throws<System.InvalidOperationException>(() => stack.Pop());
    }

    [Fact]
    public void CurrencyStateKeepsLifetimeTotalsAndDerivesUsed()
    {
        CurrencyState state = new CurrencyState();
        state.InitCoin(100);
        state.InitAccumCoin(50);
        // An accumulated init of 50, below the balance of 100, reads back as 100.
        Assert.Equal(100, state.AccumCoin);
        state.ModCoin(-30);
        state.ModCoin(20);
        Assert.Equal(90, state.Coin);
        Assert.Equal(120, state.AccumCoin);
        // Used is the lifetime total minus the balance: 120 - 90 = 30, and for diamonds 40 - 6 =
        // 34.
        Assert.Equal(30, state.CoinUsed);

        state.InitDiamond(10);
        state.InitAccumDiamond(40);
        state.ModDiamond(-4);
        Assert.Equal(6, state.Diamond);
        Assert.Equal(34, state.DiamondUsed);
    }
}
