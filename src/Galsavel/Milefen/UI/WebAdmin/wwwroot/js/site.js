// Helpers for the plain views: load a partial into a container, fill a grid table from a
// GetList-style action, post a form as JSON and call delete actions.
var milefen = (function () {
    function fill(template, row) {
        return template.replace(/\{([\w.]+)\}/g, function (_, field) { var v = value(row, field); return v == null ? "" : encodeURIComponent(v); });
    }

    function text(value) {
        if (value === null || value === undefined) return "";
        if (typeof value === "boolean") return value ? "Sí" : "No";
        if (typeof value === "object") return "";
        if (typeof value === "string" && /^\d{4}-\d\d-\d\dT/.test(value)) return value.substring(0, 10);
        return String(value);
    }

    function value(row, field) {
        return field.split(".").reduce(function (o, name) { return o == null ? null : o[name]; }, row);
    }

    // Loads a partial view into the container and activates the grids and forms it holds.
    function load(url, container) {
        container = typeof container === "string" ? document.querySelector(container) : container;
        return fetch(url, { credentials: "same-origin" }).then(function (r) { return r.text(); }).then(function (html) {
            container.innerHTML = html;
            container.querySelectorAll("script").forEach(function (old) {
                var s = document.createElement("script");
                s.textContent = old.textContent;
                old.replaceWith(s);
            });
            init(container);
        });
    }

    // A table.grid with data-url posts page, pageSize, sort (Field-asc~Field-desc) and
    // filter (Field~contains~'text'~and~...) as a form and renders {Data, Total}.
    function grid(table) {
        var state = { page: 1, pageSize: parseInt(table.dataset.pageSize || "10", 10), sort: [] };
        var fields = Array.prototype.map.call(table.querySelectorAll("thead th[data-field]"), function (th) { return th.dataset.field; });
        var actions = table.querySelector("template.row-actions");
        var pager = document.createElement("div");
        pager.className = "pager";
        table.after(pager);

        function filter() {
            var parts = [];
            table.querySelectorAll("[data-filter]").forEach(function (input) {
                if (input.value === "") return;
                var op = input.dataset.operator || "contains";
                var v = input.dataset.type === "number" || input.dataset.type === "boolean" ? input.value : "'" + input.value.replace(/'/g, "''") + "'";
                parts.push(input.dataset.filter + "~" + op + "~" + v);
            });
            return parts.join("~and~");
        }

        function refresh() {
            var body = new URLSearchParams();
            body.append("page", state.page);
            body.append("pageSize", state.pageSize);
            body.append("sort", state.sort.join("~"));
            body.append("filter", filter());
            (table.dataset.extra || "").split("&").forEach(function (pair) {
                if (pair) body.append(pair.split("=")[0], decodeURIComponent(pair.split("=")[1] || ""));
            });
            return fetch(table.dataset.url, { method: "POST", body: body, credentials: "same-origin" })
                .then(function (r) { return r.json(); })
                .then(function (result) {
                    var tbody = table.querySelector("tbody");
                    tbody.innerHTML = "";
                    (result.Data || []).forEach(function (row) {
                        var tr = document.createElement("tr");
                        fields.forEach(function (field) {
                            var td = document.createElement("td");
                            td.textContent = text(value(row, field));
                            tr.appendChild(td);
                        });
                        if (actions) {
                            var td = document.createElement("td");
                            td.innerHTML = fill(actions.innerHTML, row);
                            tr.appendChild(td);
                        }
                        tbody.appendChild(tr);
                    });
                    var pages = Math.max(1, Math.ceil((result.Total || 0) / state.pageSize));
                    pager.innerHTML = "Página " + state.page + " de " + pages + " (" + (result.Total || 0) + ") ";
                    if (state.page > 1) pager.appendChild(button("«", function () { state.page--; refresh(); }));
                    if (state.page < pages) pager.appendChild(button("»", function () { state.page++; refresh(); }));
                });
        }

        table.querySelectorAll("thead th[data-field]").forEach(function (th) {
            th.addEventListener("click", function () {
                var field = th.dataset.field;
                var current = state.sort.length && state.sort[0].indexOf(field + "-") === 0 ? state.sort[0] : null;
                state.sort = [field + (current === field + "-asc" ? "-desc" : "-asc")];
                refresh();
            });
        });
        table.querySelectorAll("[data-filter]").forEach(function (input) {
            input.addEventListener("change", function () { state.page = 1; refresh(); });
        });
        table.refresh = refresh;
        return refresh();
    }

    function button(label, click) {
        var b = document.createElement("button");
        b.type = "button";
        b.textContent = label;
        b.addEventListener("click", click);
        return b;
    }

    // Builds a nested object from the form's names (Domain.CategoryName -> {Domain:{CategoryName}}).
    function formObject(form) {
        var result = {};
        form.querySelectorAll("input[name], select[name], textarea[name]").forEach(function (input) {
            if ((input.type === "radio") && !input.checked) return;
            var v = input.type === "checkbox" ? input.checked : input.value;
            if (v === "" && input.dataset.type !== "string") v = null;
            var path = input.name.split(".");
            var target = result;
            path.slice(0, -1).forEach(function (name) { target = target[name] = target[name] || {}; });
            target[path[path.length - 1]] = v;
        });
        return result;
    }

    // The form's fields, files included. Form fields are read in the site's culture (es-CO), so a
    // number input's decimal point goes as a comma; a date input marked data-utc goes as the UTC
    // instant at which the picked day starts in the user's time zone.
    function formFields(form) {
        var numbers = Array.prototype.map.call(form.querySelectorAll("input[type=number]"), function (input) { return input.name; });
        var utc = Array.prototype.map.call(form.querySelectorAll("input[data-utc]"), function (input) { return input.name; });
        var data = new FormData();
        new FormData(form).forEach(function (value, name) {
            data.append(name, numbers.indexOf(name) >= 0 ? value.replace(".", ",") : utc.indexOf(name) >= 0 && value ? new Date(value + "T00:00").toISOString() : value);
        });
        return data;
    }

    // Posts the form as JSON to its data-post action, or as form fields (files included) to its
    // data-post-form action (or its action); shows the validation or fault message and reloads
    // the page's grids after a save.
    function postJson(form) {
        var message = form.querySelector(".form-message");
        return fetch(form.dataset.postForm || form.dataset.post || form.action, !form.dataset.post ? {
            method: "POST", credentials: "same-origin", body: formFields(form)
        } : {
            method: "POST", credentials: "same-origin",
            headers: { "Content-Type": "application/json" },
            body: JSON.stringify(formObject(form))
        }).then(function (r) {
            return r.text().then(function (body) {
                var data = null;
                try { data = JSON.parse(body); } catch (e) { }
                // An exception in the action answers 200 with the error page.
                var page = /^\s*</.test(body) ? document.createElement("div") : null;
                if (page) page.innerHTML = body;
                var errorPage = page && page.querySelector(".error");
                if (!r.ok || (data && data.ClassName) || errorPage) {
                    var errors = errorPage ? errorPage.textContent
                        : typeof data === "string" ? data
                        : data && typeof data === "object" && !data.ClassName
                        ? Object.keys(data).map(function (k) { return [].concat(data[k]).join(" "); }).join(" ")
                        : (data && data.Message) || body;
                    if (message) message.textContent = errors;
                    throw new Error(errors);
                }
                if (message) message.textContent = "Guardado";
                // A form marked data-keep-id keeps the ids the answer carries, so a second save updates.
                if (form.hasAttribute("data-keep-id") && data && data.Domain) {
                    form.querySelectorAll("input[type=hidden][name^='Domain.']").forEach(function (input) {
                        var value = data.Domain[input.name.substring(7)];
                        if (/ID$/.test(input.name) && typeof value === "string") input.value = value;
                    });
                }
                document.querySelectorAll("table.grid").forEach(function (t) { if (t.refresh) t.refresh(); });
                document.dispatchEvent(new CustomEvent("milefen:saved", { detail: data }));
                return data;
            });
        });
    }

    // Calls a delete action (POST) and refreshes the grids on the page.
    function remove(url) {
        if (!confirm("¿Eliminar el registro?")) return Promise.resolve();
        return fetch(url, { method: "POST", credentials: "same-origin" }).then(function (r) {
            if (!r.ok) return r.text().then(function (t) { alert(t); });
            document.querySelectorAll("table.grid").forEach(function (t) { if (t.refresh) t.refresh(); });
        });
    }

    function init(root) {
        root.querySelectorAll("table.grid[data-url]").forEach(grid);
        root.querySelectorAll("form[data-post], form[data-post-form]").forEach(function (form) {
            form.addEventListener("submit", function (e) { e.preventDefault(); postJson(form).catch(function () { }); });
        });
        root.querySelectorAll("[data-load]").forEach(function (el) { load(el.dataset.load, el); });
        root.querySelectorAll("[data-hidden='True'], [data-hidden='true']").forEach(function (el) { el.hidden = true; });
    }

    document.addEventListener("click", function (e) {
        var del = e.target.closest("[data-delete]");
        if (del) { e.preventDefault(); remove(del.dataset.delete); }
        var link = e.target.closest("[data-partial]");
        if (link) { e.preventDefault(); load(link.dataset.partial, link.dataset.target || "#detail"); }
    });
    document.addEventListener("DOMContentLoaded", function () { init(document); });

    return { load: load, grid: grid, postJson: postJson, remove: remove };
})();
