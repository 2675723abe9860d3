// Functions the pages call through IJSRuntime (Clippositioning, ImageLayoutView).
window.BlazorJSFunctions = {
    GetElementHeight: function (id) { var e = document.getElementById(id); return e ? e.clientHeight : 0; },
    GetElementWidth: function (id) { var e = document.getElementById(id); return e ? e.clientWidth : 0; }
};

// Shows the picture streamed from .NET (DotNetStreamReference) in the <img> with the given id.
window.setImage = async function (imageElementId, imageStream) {
    const arrayBuffer = await imageStream.arrayBuffer();
    const url = URL.createObjectURL(new Blob([arrayBuffer]));
    const image = document.getElementById(imageElementId);
    image.onload = () => URL.revokeObjectURL(url);
    image.src = url;
};
